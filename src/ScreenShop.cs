using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The coin shop, opened over the current screen (ShowUpon) and closed with ScreenManager.Hide.
/// </summary>
public class ScreenShop : MonoBehaviour, IScreen
{
	public Transform content;
	public UILabel labelCoins;

	// One a coin pack (StoreManager.qtyCoins): the store's price and the coins it gives.
	public UILabel[] labelsPrices;
	public UILabel[] labelsQtys;

	public UIButton buttonWatchVideo;

	public bool started = false;

	private IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();

		for (int i = 0; i < labelsQtys.Length; i++)
		{
			labelsQtys[i].text = StoreManager.qtyCoins[i].ToString();
		}

		gameObject.SetActive(false);

		started = true;
	}

	#region IScreen members

	public void Show()
	{
		labelCoins.text = SaveManager.Instance.Money.ToString();

		content.SetLocalPositionX(600f);
		gameObject.SetActive(true);

		ScreenManager.Instance.Animating = true;
		content.DOLocalMoveX(0f, 0.3f).SetEase(Ease.OutBack).OnComplete(EndShow);
	}

	public void Hide()
	{
		ScreenManager.Instance.Animating = true;
		content.DOLocalMoveX(600f, 0.3f).SetEase(Ease.InBack).OnComplete(EndHide);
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

	#endregion

	// Once the biller is ready. An empty localized price keeps the label text.
	public void SetPrices()
	{
		for (int i = 0; i < labelsPrices.Length; i++)
		{
			PurchasableItem item = Unibiller.GetPurchasableItemById("com.fennotix.mrsquare.coins" + i);
			string localPrice = item.localizedPriceString;

			if (!string.IsNullOrEmpty(localPrice))
			{
				labelsPrices[i].text = localPrice;
			}
		}
	}

	// AdsManager, when a video is ready. The button starts enabled, so a tap without a video
	// still says so.
	public void SetButtonWatchVideo(bool available)
	{
		buttonWatchVideo.isEnabled = available;
	}

	public void ButtonBack()
	{
		if (!ScreenManager.Instance.Animating)
		{
			ScreenManager.Instance.Hide(this);
		}
	}

	public void ButtonBuyCoins0() { StoreManager.Instance.BuyItem("coins0"); }
	public void ButtonBuyCoins1() { StoreManager.Instance.BuyItem("coins1"); }
	public void ButtonBuyCoins2() { StoreManager.Instance.BuyItem("coins2"); }
	public void ButtonBuyCoins3() { StoreManager.Instance.BuyItem("coins3"); }

	public void ButtonRestore()
	{
		StoreManager.Instance.Restore();
	}

	public void ButtonWatchVideo()
	{
		if (HZIncentivizedAd.isAvailable("default"))
		{
			HZIncentivizedAd.show("default");
		}
		else
		{
			PopupDalrimex.Instance.ShowPopupOk("NoVideosAvailable");
			// Asks for a new video so a later tap may find one ready.
			HZIncentivizedAd.fetch("default");
		}
	}
}
