using DG.Tweening;
using UnityEngine;

public partial class ScreenChapterSelect : MonoBehaviour, IScreen
{
	// The locked chapter waiting for the yes of the buy popup.
	private ButtonChapter buttonToBuy;

	private void AnimateOpen()
	{
		// The first time nothing is centred yet: chapter 1 is.
		if (centeredObject == null)
		{
			centerOnChild.CenterOn(buttonsChapter[0].transform);
		}

		content.SetLocalPositionY(-770f);

		ScreenManager.Instance.Animating = true;
		content.DOLocalMoveY(0f, 0.3f).SetEase(Ease.OutBack).OnComplete(EndShow);
		topMenu.DOLocalMoveY(0f, 0.3f);
	}

	private void AnimateHide()
	{
		ScreenManager.Instance.Animating = true;
		content.DOLocalMoveY(-770f, 0.3f).SetEase(Ease.InBack).OnComplete(EndHide);
		topMenu.DOLocalMoveY(200f, 0.3f);
	}

	// Every chapter button calls this. A tap off the centre only centres the button; on the
	// centred one it opens the chapter, or offers to buy it while locked.
	public void ButtonChapter()
	{
		if (ScreenManager.Instance.Animating)
		{
			return;
		}

		ButtonChapter button = NGUITools.FindInParents<ButtonChapter>(UIButton.current.gameObject);

		if (centeredObject != button.gameObject)
		{
			centerOnChild.CenterOn(button.transform);
		}
		else if (SaveManager.chaptersUnlocked[button.chapterIndex])
		{
			currentButton = button;

			// No centring while the button grows; EndShow turns it back on.
			centerOnChild.enabled = false;
			currentButton.shadow.alpha = 0f;

			ScreenManager.Instance.Animating = true;
			currentButton.buttonContent.cachedTransform.DOScale(1.15f, 0.15f).OnComplete(EndOpenChapter);
		}
		else
		{
			int price = StoreManager.chapterPrices[button.chapterIndex];

			if (SaveManager.Instance.Money >= price)
			{
				buttonToBuy = button;
				PopupDalrimex.Instance.ShowPopupYesNo(gameObject, "MessageBuyChapter", "BuyChapter");
			}
			else
			{
				PopupBankManager.Instance.ShowPopupNoEnoughCoins(price);
			}
		}
	}

	private void EndOpenChapter()
	{
		currentButton.buttonContent.cachedTransform.localScale = Vector3.one;
		ScreenManager.Instance.Animating = false;

		EndButtonScale();
		ChangeBackgroundColor();
	}

	// Yes of the buy popup (SendMessage).
	private void BuyChapter()
	{
		SoundManager.PlaySFX("money");

		SaveManager.Instance.Money -= StoreManager.chapterPrices[buttonToBuy.chapterIndex];
		SaveManager.Instance.UnlockChapter(buttonToBuy.chapterIndex + 1);
		buttonToBuy.UnlockChapter();
	}
}
