/*
 * Fills a saved-level button with a localized title numbered from one and the stage's share code.
 */
using UnityEngine;

public class ButtonMyLevel : MonoBehaviour {
	public UILabel labelStageName;
	public UILabel labelStageShareCode;

	public Stage stage;

	public int index;

	public void Set(int index, Stage stage) {
		this.index = index;
		this.stage = stage;

		labelStageName.text = string.Format(Localization.Get("StageFormat"), index + 1);
		labelStageShareCode.text = stage.shareCode;
	}
}
