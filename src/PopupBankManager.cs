/*
 * Runs a popup that either tells the player how many coins they lack, with buy and no buttons, or
 * shows a localized message with a single OK button. Each Show method switches on its button set,
 * fills the label and calls ShowPopup. Every button hides the popup through ScreenManager, and
 * does nothing while ScreenManager's Animating flag is set. EndShow and EndHide clear that flag
 * once the popup's animations finish.
 */
using UnityEngine;

public partial class PopupBankManager : MonoBehaviour, IScreen
{
	public Transform content;
	public Transform popup;
	public UILabel labelMessage;
	public Transform npc;

	public UISprite spriteBackgroundMask;

	public GameObject buttonsBuy;
	public GameObject buttonOk;

	/// <summary>
	/// Set by Show and cleared by Hide, so EndHide deactivates content unless a Show came in the meantime.
	/// </summary>
	private bool startOpen;

	private static PopupBankManager instance = null;

	public static PopupBankManager Instance
	{
		get
		{
			// Falls back to a scene search when Instance is read before this object's Awake has
			// stored it.
			if (instance == null)
				instance = FindObjectOfType(typeof(PopupBankManager)) as PopupBankManager;

			return instance;
		}
	}

	#region IScreen members

	private void Awake()
	{
		instance = this;
	}

	public void Show()
	{
		startOpen = true;

		content.gameObject.SetActive(true);
	}

	public void Back()
	{
		// With the buy buttons showing, Back acts as No; otherwise it acts as OK.
		if (!ScreenManager.Instance.Animating)
		{
			if (buttonsBuy.activeSelf)
				ButtonNo();
			else
				ButtonOk();
		}
	}

	private void EndHide()
	{
		ScreenManager.Instance.Animating = false;

		if (!startOpen)
			content.gameObject.SetActive(false);
	}

	private void EndShow()
	{
		ScreenManager.Instance.Animating = false;
	}

	#endregion

	#region Buttons

	public void ShowPopupNoEnoughCoins(int itemPrice)
	{
		this.buttonsBuy.SetActive(true);
		this.buttonOk.SetActive(false);

		// The number shown is the price minus the player's current money: a price of 150 with 100
		// coins fills the first placeholder with 50.
		this.labelMessage.text = string.Format(Localization.Get("MessageNoEnoughCoins"), (itemPrice) - SaveManager.Instance.Money);
		this.ShowPopup();
	}

	public void ShowPopupOk(string messageKey, string[] messageParameters = null, GameObject screenToSendMessage = null, string methodOk = "")
	{
		// A null array becomes empty, so the Length check below takes the plain, unformatted path.
		messageParameters = messageParameters ?? new string[] { };
		this.buttonsBuy.SetActive(false);

		this.buttonOk.SetActive(true);

		// With no parameters the localized text is used as it is, so braces in it are not read as
		// placeholders.
		if (messageParameters.Length == 0)
			this.labelMessage.text = Localization.Get(messageKey);
		else
			this.labelMessage.text = string.Format(Localization.Get(messageKey), messageParameters);
		this.ShowPopup();
	}

	public void ButtonOk()
	{
		if (!ScreenManager.Instance.Animating)
		{
			ScreenManager.Instance.Hide(this);
		}
	}

	public void ButtonNo()
	{
		if (!ScreenManager.Instance.Animating)
		{
			ScreenManager.Instance.Hide(this);
		}
	}

	public void ButtonBuy()
	{
		if (!ScreenManager.Instance.Animating)
		{
			ScreenManager.Instance.Hide(this);

			// Buying leads straight to the shop, and the popup is hidden before the shop is
			// requested.
			ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenShop);
		}
	}

	#endregion
}
