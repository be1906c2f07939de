using DG.Tweening;
using UnityEngine;

public partial class PopupDalrimex : MonoBehaviour, IScreen
{
	// Called by every ShowPopup*. When the popup is already open only its message and buttons change.
	private void ShowPopup()
	{
		if (ScreenManager.Instance.openScreens.Contains(this))
			return;

		// A hide still running ends first (its EndHide clears Animating).
		DOTween.Kill(popup, true);

		ScreenManager.Instance.ShowUpon(this);

		popup.localScale = Vector3.zero;
		spriteBackgroundMask.alpha = 0f;

		ScreenManager.Instance.Animating = true;
		DOTween.ToAlpha(() => spriteBackgroundMask.color, x => spriteBackgroundMask.color = x, 0.6f, 0.2f);
		popup.DOScale(1f, 0.3f).SetEase(Ease.OutBack).OnComplete(EndShow);
	}

	public void Hide()
	{
		DOTween.Kill(popup, true);

		// EndHide switches content off unless a Show came in the meantime.
		startOpen = false;

		ScreenManager.Instance.Animating = true;
		DOTween.ToAlpha(() => spriteBackgroundMask.color, x => spriteBackgroundMask.color = x, 0f, 0.2f);
		popup.DOScale(0f, 0.2f).SetEase(Ease.InBack).OnComplete(EndHide);
	}
}
