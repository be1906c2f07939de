/*
 * Lists the chapters in a scroll view that centres items. Start fills the watch-video label and
 * sets up every chapter button, then deactivates the screen. Show refreshes each button's
 * completed stages, restores the background colour and subscribes to the centring event. Hide
 * unsubscribes again. When ScreenManager's lastScreen is the stage select, Hide switches the
 * screen off at once; otherwise it animates out. A chapter tap leads, through
 * ChangeBackgroundColor, to the stage select tinted with that chapter's colour.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public partial class ScreenChapterSelect : MonoBehaviour, IScreen
{
	public Transform content;
	public UILabel labelCoins;
	public ButtonChapter[] buttonsChapter;
	public Transform topMenu;

	public UISprite backgroundSprite;
	public Color originalColorBackground;
	public Transform panelTransform;
	public Transform gridTransform;
	public UICenterOnChild centerOnChild;

	public bool started = false;

	public UILabel labelWatchVideo;

	private Transform lastCenteredObject;
	private bool open1Time = false;
	/// <summary>
	/// Most recent item reported by the centring event; ButtonWorkshop compares the tapped button's
	/// parent against it.
	/// </summary>
	private GameObject centeredObject;

	public ButtonChapter currentButton;
	public bool goToWorkshop;

	private IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();

		labelWatchVideo.text = string.Format(Localization.Get("WatchVideoLevelCompleted"), StoreManager.watchVideoReward);

		for (int i = 0; i < buttonsChapter.Length; i++)
		{
			buttonsChapter[i].SetChapter();
		}

		SaveManager.Instance.UpdateQtyStagesCompleted();

		content.SetLocalPositionY(-770);

		gameObject.SetActive(false);

		started = true;
	}

	public void Show()
	{
		// Restores the background colour, which ChangeBackgroundColor tints with a chapter colour.
		backgroundSprite.color = originalColorBackground;

		for (int i = 0; i < buttonsChapter.Length; i++)
		{
			buttonsChapter[i].UpdateCompletedStages();
		}

		gameObject.SetActive(true);

		topMenu.SetLocalPositionY(200f);

		// Each Show adds this handler and each Hide removes it. The two must stay paired, or the
		// handler is registered more than once.
		centerOnChild.onCenter += OnCenterOnChild;

		AnimateOpen();
	}

	public void Hide()
	{
		centerOnChild.onCenter -= OnCenterOnChild;

		// Going on to the stage select skips the hide animation and deactivates the screen at
		// once.
		if (ScreenManager.Instance.lastScreen == ScreenManager.Instance.screenStageSelect)
		{
			gameObject.SetActive(false);
			return;
		}

		AnimateHide();
	}

	public void Back()
	{
		if (!ScreenManager.Instance.Animating)
		{
			this.ButtonBack();
		}
	}

	private void EndButtonScale()
	{
		// Puts the enlarged button back under the grid and fades its shadow to half alpha over 0.3
		// s. MarkParentAsChanged lets NGUI widgets re-find their panel after the parent change.
		if (currentButton != null)
		{
			currentButton.transform.parent = gridTransform;
			NGUITools.MarkParentAsChanged(currentButton.gameObject);

			DOTween
			.ToAlpha(() => currentButton.shadow.color, x => currentButton.shadow.color = x, 0.5f, 0.3f);
		}
	}

	private void EndShow()
	{
		// Centring is switched on only once the opening animation has ended.
		centerOnChild.enabled = true;

		ScreenManager.Instance.Animating = false;
	}

	private void EndHide()
	{
		gameObject.SetActive(false);

		ScreenManager.Instance.Animating = false;
	}

	private void RemoveButtonFromPanel()
	{
	}

	private void OnCenterOnChild(GameObject centeredObject)
	{
		this.centeredObject = centeredObject;
	}

	// When we want to change the color background and open the specific chapter that was clicked.
	private void ChangeBackgroundColor()
	{
		// Hides this screen first, then copies the clicked button's colour onto this background
		// and the stage select's before showing the stage select.
		ScreenManager.Instance.Hide(this);

		backgroundSprite.color = currentButton.spriteButton.color;

		ScreenManager.Instance.screenStageSelect.SetBackground(currentButton.spriteButton.color);

		ScreenManager.Instance.Show(ScreenManager.Instance.screenStageSelect);
	}

	public void ButtonWorkshop()
	{
		if (!ScreenManager.Instance.Animating)
		{
			// A tap on an item that is not centred only scrolls it to the centre. A second tap,
			// once it is centred, opens the workshop.
			if (UIButton.current.transform.parent != centeredObject.transform)
			{
				centerOnChild.CenterOn(UIButton.current.transform.parent);
			}
			else
			{
				goToWorkshop = true;
				// Tells the workshop it was entered from chapter select rather than the main menu,
				// then resets and shows it.
				ScreenManager.Instance.screenWorkshop.fromChapterSelect = true;
				ScreenManager.Instance.screenWorkshop.fromMainMenu = false;
				ScreenManager.Instance.screenWorkshop.ResetWorkshopScreen();
				ScreenManager.Instance.Show(ScreenManager.Instance.screenWorkshop);
			}
		}
	}

	public void ButtonShop()
	{
		if (!ScreenManager.Instance.Animating)
		{
			ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenShop);
		}
	}

	public void ButtonBack()
	{
		if (!ScreenManager.Instance.Animating)
		{
			ScreenManager.Instance.Show(ScreenManager.Instance.screenMainMenu);
		}
	}

	public void ButtonWatchVideo()
	{
		// When no rewarded video is ready, the player sees a notice and a new fetch starts for the
		// same "default" placement, so a later tap may succeed.
		if (HZIncentivizedAd.isAvailable("default"))
		{
			HZIncentivizedAd.show("default");
		}
		else
		{
			PopupDalrimex.Instance.ShowPopupOk("NoVideosAvailable");
			HZIncentivizedAd.fetch("default");
		}
	}
}
