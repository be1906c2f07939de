using DG.Tweening;
using UnityEngine;

/// <summary>
/// The loading popup shown while the stages server answers (ServerManager hides it), and the
/// notification of an unlocked skin, which hides itself and stays out of ScreenManager's list.
/// This object stays active; only its children are shown and hidden.
/// </summary>
public class ScreenPopup : MonoBehaviour, IScreen
{
	public Transform content;
	public UILabel labelMessage;

	public Transform notification;
	public UILabel labelNotification;

	private static ScreenPopup instance;

	public static ScreenPopup Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType<ScreenPopup>();
			return instance;
		}
	}

	private void Awake()
	{
		instance = this;

		content.gameObject.SetActive(false);
		notification.gameObject.SetActive(false);
	}

	#region IScreen members

	public void Show()
	{
		labelMessage.text = Localization.Get("Loading");
		content.gameObject.SetActive(true);
	}

	public void Hide()
	{
		content.gameObject.SetActive(false);
	}

	// The request can't be cancelled.
	public void Back()
	{
	}

	#endregion

	public void ShowPopupSkinNotification(int skinIndex)
	{
		labelNotification.text = string.Format(Localization.Get("SkinUnlocked"), Localization.Get("SkinName" + skinIndex));

		// A notification still closing is replaced.
		DOTween.Kill(notification);
		notification.localScale = Vector3.zero;
		notification.gameObject.SetActive(true);
		notification.DOScale(1f, 0.3f).SetEase(Ease.OutBack);

		CancelInvoke("HideSkinNotification");
		Invoke("HideSkinNotification", 3f);
	}

	private void HideSkinNotification()
	{
		notification.DOScale(0f, 0.2f).OnComplete(EndHideSkinNotification);
	}

	private void EndHideSkinNotification()
	{
		notification.gameObject.SetActive(false);
	}
}
