/*
 * Shows a general popup in three layouts: yes/no, rate, or a single OK. It reports the player's
 * choice by sending a stored method name to a stored target object with SendMessage. Each
 * ShowPopup method switches on exactly one button group, records the target and method names, sets
 * the localized text and calls ShowPopup. The button handlers read those fields later, so they act
 * on whatever the most recent Show call stored. Back maps to No when the yes/no group is visible
 * and to OK otherwise.
 */
using UnityEngine;

public partial class PopupDalrimex : MonoBehaviour, IScreen
{
	public Transform content;
	public Transform popup;
	public UILabel labelMessage;
	public Transform npc;

	public UISprite spriteBackgroundMask;

	public GameObject buttonsYesNo;
	public GameObject buttonOk;
	public GameObject buttonsRate;

	/// <summary>
	/// Method names sent to screenToSendMessage by the matching button; for No and OK an empty
	/// string means the button only hides the popup.
	/// </summary>
	public string methodYes;
	public string methodNo;
	public string methodOk;

	public GameObject screenToSendMessage;

	/// <summary>
	/// True after Show; EndHide deactivates content only while it is false.
	/// </summary>
	private bool startOpen;

	private static PopupDalrimex instance = null;

	public static PopupDalrimex Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType(typeof(PopupDalrimex)) as PopupDalrimex;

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
		if (!ScreenManager.Instance.Animating)
		{
			if (buttonsYesNo.activeSelf)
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

	public void ShowPopupYesNo(GameObject screenToSendMessage, string messageKey, string methodYes, string methodNo = "")
	{
		this.buttonsYesNo.SetActive(true);
		this.buttonOk.SetActive(false);
		this.buttonsRate.SetActive(false);

		this.screenToSendMessage = screenToSendMessage;
		this.methodYes = methodYes;
		// methodNo defaults to empty, in which case ButtonNo only hides the popup.
		this.methodNo = methodNo;

		this.labelMessage.text = Localization.Get(messageKey);
		this.ShowPopup();
	}

	public void ShowPopupRate(GameObject screenToSendMessage, string messageKey, string methodYes)
	{
		this.buttonsYesNo.SetActive(false);
		this.buttonOk.SetActive(false);
		this.buttonsRate.SetActive(true);

		this.screenToSendMessage = screenToSendMessage;
		this.methodYes = methodYes;
		// Its second button and Back go through ButtonOk, which calls nothing here.
		this.methodOk = string.Empty;

		this.labelMessage.text = Localization.Get(messageKey);
		this.ShowPopup();
	}

	public void ShowPopupOk(string messageKey, string[] messageParameters = null, GameObject screenToSendMessage = null, string methodOk = "")
	{
		messageParameters = messageParameters ?? new string[] { };

		// A GameObject converts to false when it is null or destroyed. Either case clears
		// methodOk, so ButtonOk sends nothing and the previously stored target is left untouched.
		if (screenToSendMessage)
		{
			this.screenToSendMessage = screenToSendMessage;
			this.methodOk = methodOk;
		}
		else
		{
			this.methodOk = string.Empty;
		}

		this.buttonsRate.SetActive(false);
		this.buttonsYesNo.SetActive(false);
		this.buttonOk.SetActive(true);

		// With no parameters the localized text is used as it is, so braces in it are not treated
		// as format placeholders.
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

			// The popup is hidden before the receiver is messaged, within the same call.
			if (methodOk != string.Empty)
				screenToSendMessage.SendMessage(methodOk);
		}
	}

	public void ButtonNo()
	{
		if (!ScreenManager.Instance.Animating)
		{
			ScreenManager.Instance.Hide(this);

			if (methodNo != string.Empty)
				screenToSendMessage.SendMessage(methodNo);
		}
	}

	public void ButtonYes()
	{
		if (!ScreenManager.Instance.Animating)
		{
			ScreenManager.Instance.Hide(this);

			// Unlike No and OK, Yes sends methodYes without an empty check, whichever layout
			// stored it.
			screenToSendMessage.SendMessage(methodYes);
		}
	}

	#endregion
}
