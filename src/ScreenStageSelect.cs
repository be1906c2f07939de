using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The stages of the chapter whose button chapter select opened (its currentButton).
/// </summary>
public class ScreenStageSelect : MonoBehaviour, IScreen
{
	public Transform content;
	public UISprite backgroundSprite;
	public UILabel labelChapter;

	// As many as the largest chapter has stages; the ones past the chapter's length are hidden.
	public ButtonStage[] buttonsStage;

	// 0-based index of the stage being played in the chapter.
	public int currentStage;

	public bool started = false;

	private IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();

		gameObject.SetActive(false);

		started = true;
	}

	private ButtonChapter Chapter
	{
		get { return ScreenManager.Instance.screenChapterSelect.currentButton; }
	}

	public void Show()
	{
		// Coming back from a stage: the board goes away.
		ScreenManager.Instance.DisableGameScreenAndStopPlaying();

		SetStages();

		content.SetLocalPositionX(600f);
		gameObject.SetActive(true);

		ScreenManager.Instance.Animating = true;
		content.DOLocalMoveX(0f, 0.3f).SetEase(Ease.OutBack).OnComplete(EndShow);
	}

	public void Hide()
	{
		ScreenManager.Instance.Animating = true;
		content.DOLocalMoveX(-600f, 0.3f).SetEase(Ease.InBack).OnComplete(EndHide);
	}

	public void Back()
	{
		if (!ScreenManager.Instance.Animating)
		{
			ButtonBack();
		}
	}

	private void EndShow()
	{
		ScreenManager.Instance.Animating = false;
	}

	private void EndHide()
	{
		ScreenManager.Instance.Animating = false;
		gameObject.SetActive(false);
	}

	// Read again at every Show, so unlocked and completed stages show at once.
	void SetStages()
	{
		ChapterStage[] stages = SaveManager.Instance.chapterStagesList[Chapter.chapterIndex];

		labelChapter.text = Chapter.labelChapterName.text;

		for (int i = 0; i < buttonsStage.Length; i++)
		{
			if (i < stages.Length)
			{
				buttonsStage[i].gameObject.SetActive(true);
				buttonsStage[i].Set(stages[i], Chapter.colorHeight, Chapter.colorHeightDark);
			}
			else
			{
				buttonsStage[i].gameObject.SetActive(false);
			}
		}
	}

	public void SetBackground(Color color)
	{
		backgroundSprite.color = color;
	}

	public ChapterStage CurrentStage()
	{
		return SaveManager.Instance.chapterStagesList[Chapter.chapterIndex][currentStage];
	}

	// False at the chapter's last stage.
	public bool AdvanceToNextStage()
	{
		if (currentStage + 1 < SaveManager.Instance.chapterStagesList[Chapter.chapterIndex].Length)
		{
			currentStage++;
			return true;
		}

		return false;
	}

	// GameManager calls this after every completion; only campaign stages have a next one.
	public void UnlockNextStage()
	{
		if (GameManager.Instance.currentStageType == GameManager.StageType.Normal)
		{
			// Both 1-based: the stage after currentStage is number currentStage + 2.
			SaveManager.Instance.UnlockStage(Chapter.chapterIndex + 1, currentStage + 2);
		}
	}

	// Every stage button calls this; locked ones are disabled.
	public void ButtonStage()
	{
		if (!ScreenManager.Instance.Animating)
		{
			for (int i = 0; i < buttonsStage.Length; i++)
			{
				if (buttonsStage[i].button == UIButton.current)
				{
					currentStage = i;
					GameManager.Instance.currentStageType = GameManager.StageType.Normal;

					// Same order as level complete's Next: the stage is loaded (its title reads
					// currentStage), then the in-game screen shows it.
					ScreenManager.Instance.EnableGameScreenAndStartPlaying();
					StageManager.Instance.LoadStage(CurrentStage().stage);
					ScreenManager.Instance.Show(ScreenManager.Instance.screenIngame);
					return;
				}
			}
		}
	}

	public void ButtonBack()
	{
		if (!ScreenManager.Instance.Animating)
		{
			ScreenManager.Instance.Show(ScreenManager.Instance.screenChapterSelect);
		}
	}
}
