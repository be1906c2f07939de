/*
 * Shows one stage button inside a chapter. Set copies the stage data, picks the locked or unlocked
 * look and tints the button and its backing sprites. SetUnlocked is public, so a stage unlocked
 * later can be switched over without calling Set again.
 */
using UnityEngine;

public class ButtonStage : MonoBehaviour {
	public int stageNumber;
	public UIButton button;
	public UISprite spriteBack;
	public UISprite spriteLock;
	public UISprite spriteStar;
	public UISprite spriteBackStar;
	public Stage stage;

	public UILabel labelNumber;

	public void Set(ChapterStage chapterStage, Color colorButton, Color colorSpriteBack) {
		stageNumber = chapterStage.stageNumber;
		stage = chapterStage.stage;

		if(chapterStage.unlocked) {
			SetUnlocked();
		} else {
			SetLocked();
		}

		labelNumber.text = chapterStage.stageNumber.ToString();

		// All four button states get the same color, so hovering or pressing does not change the
		// tint; UpdateColor(true) applies it immediately.
		button.defaultColor = colorButton;
		button.hover = colorButton;
		button.disabledColor = colorButton;
		button.pressed = colorButton;
		button.UpdateColor(true);

		spriteLock.color = colorSpriteBack;
		spriteBack.color = colorSpriteBack;
		spriteBackStar.color = colorSpriteBack;
	}

	public void SetUnlocked() {
		spriteLock.enabled = false;
		labelNumber.enabled = true;

		button.isEnabled = true;

		// The star and its backing appear only for completed stages; locked stages never show
		// them.
		if(stage.Completed) {
			spriteStar.enabled = true;
			spriteBackStar.enabled = true;
		} else {
			spriteStar.enabled = false;
			spriteBackStar.enabled = false;
		}
	}

	private void SetLocked() {
		spriteLock.enabled = true;
		labelNumber.enabled = false;

		button.isEnabled = false;

		spriteStar.enabled = false;
		spriteBackStar.enabled = false;
	}
}
