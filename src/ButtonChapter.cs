/*
 * Drives one chapter button on the chapter list. SetChapter fills the price, the localized name
 * and the number, then shows either the price panel (locked) or a completed-stage count
 * (unlocked). When unlocked, it also writes the count back into SaveManager. UnlockChapter flips
 * the panels after a purchase without recounting. UpdateCompletedStages refreshes only the label
 * text.
 */
using UnityEngine;

public class ButtonChapter : MonoBehaviour {
	public int chapterIndex;
	public UILabel labelChapterNumber;
	public UILabel labelChapterName;
	public UILabel labelPrice;
	public UILabel labelStages;
	public GameObject priceInfo;
	public GameObject stagesInfo;
	public UISprite spriteButton;
	public UISprite spriteRibbon;
	public Color colorHeight;
	public Color colorHeightDark;
	public UIWidget buttonContent;
	public UISprite shadow;

	public void SetChapter() {
		labelPrice.text = StoreManager.chapterPrices[chapterIndex].ToString();
		// Keys are built from the one-based chapter number, so chapterIndex 0 looks up
		// "Chapter1Name".
		labelChapterName.text = Localization.Get("Chapter" + (chapterIndex + 1) + "Name");
		labelChapterNumber.text = string.Format(Localization.Get("ChapterFormat"), chapterIndex + 1);

		if(SaveManager.chaptersUnlocked[chapterIndex]) {
			priceInfo.SetActive(false);
			stagesInfo.SetActive(true);
			int qtyCompleted = 0;
			// Counts the stages of this chapter whose Stage reports Completed, over the first
			// qtyStageInChapters[chapterIndex] entries of chapterStagesList.
			for(int i = 0; i < SaveManager.Instance.qtyStageInChapters[chapterIndex]; i++) {
				if(SaveManager.Instance.chapterStagesList[chapterIndex][i].stage.Completed) {
					qtyCompleted++;
				}
			}
			SaveManager.Instance.chaptersQtyStagesCompleted[chapterIndex] = qtyCompleted;
			// The running total is only ever added to here, so it stays correct only if SetChapter
			// runs once per chapter for each pass that rebuilds it.
			SaveManager.Instance.qtyChapterStagesCompleted += qtyCompleted;
			labelStages.text = qtyCompleted + "/" + SaveManager.Instance.qtyStageInChapters[chapterIndex];
		} else {
			priceInfo.SetActive(true);
			stagesInfo.SetActive(false);
		}
	}

	public void UnlockChapter() {
		priceInfo.SetActive(false);
		stagesInfo.SetActive(true);
		// A freshly unlocked chapter is shown as "0/N" directly, with no scan of its stages.
		labelStages.text = "0/" + SaveManager.Instance.qtyStageInChapters[chapterIndex];
	}

	public void UpdateCompletedStages() {
		// Locked chapters keep their price panel, so their label is left untouched; unlike
		// SetChapter, no SaveManager totals are changed.
		if(SaveManager.chaptersUnlocked[chapterIndex]) {
			int qtyCompleted = 0;
			for(int i = 0; i < SaveManager.Instance.qtyStageInChapters[chapterIndex]; i++) {
				if(SaveManager.Instance.chapterStagesList[chapterIndex][i].stage.Completed) {
					qtyCompleted++;
				}
			}
			labelStages.text = qtyCompleted + "/" + SaveManager.Instance.qtyStageInChapters[chapterIndex];
		}
	}
}
