/*
 * Shows one ranked shared stage with its share code and its like and dislike counts. The marker
 * shown depends on whether the stage was played or completed. The Update methods refresh the
 * counts from the same Stage object after votes.
 */
using UnityEngine;

public class ButtonStageTop10 : MonoBehaviour {
	public UILabel labelStageName;
	public UILabel labelStageShareCode;
	public UILabel labelLikes;
	public UILabel labelDislikes;

	public GameObject newObject;
	public GameObject crown;
	public GameObject backgroundCrow;

	public Stage stage;

	public int index;

	public void Set(int index, Stage stage) {
		this.index = index;
		this.stage = stage;

		// Rank is one-based, so index 0 reads "#1".
		labelStageName.text = "#" + (index + 1);
		labelStageShareCode.text = stage.shareCode;
		labelLikes.text = stage.likes.ToString();
		labelDislikes.text = stage.dislikes.ToString();

		// Resets all three markers first, so a reused button does not keep the previous stage's
		// state.
		newObject.SetActive(false);
		backgroundCrow.SetActive(true);
		crown.SetActive(false);

		// An unplayed stage shows the "new" marker without the crown background; a played,
		// completed stage shows the crown; a played, uncompleted one shows only the background.
		if(!stage.Played) {
			backgroundCrow.SetActive(false);
			newObject.SetActive(true);
		} else if(stage.Completed) {
			crown.SetActive(true);
		}
	}

	public void SetCompleted() {
		crown.SetActive(true);
	}

	public void UpdateLikes() {
		labelLikes.text = stage.likes.ToString();
	}

	public void UpdateDislikes() {
		labelDislikes.text = stage.dislikes.ToString();
	}
}
