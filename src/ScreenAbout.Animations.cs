/*
 * Slides the about content in from the right and the top menu down, and back out, raising
 * ScreenManager.Animating first; the content tween's completion calls EndShow or EndHide.
 */
using DG.Tweening;
using UnityEngine;

public partial class ScreenAbout : MonoBehaviour, IScreen
{
	// Show has put content at x = 600.
	private void AnimateOpen()
	{
		ScreenManager.Instance.Animating = true;
		content.DOLocalMoveX(0f, 0.3f).SetEase(Ease.OutBack).OnComplete(EndShow);
		topMenu.DOLocalMoveY(0f, 0.3f);
	}

	private void AnimateHide()
	{
		ScreenManager.Instance.Animating = true;
		content.DOLocalMoveX(600f, 0.3f).SetEase(Ease.InBack).OnComplete(EndHide);
		topMenu.DOLocalMoveY(100f, 0.3f);
	}
}
