/*
 * Animates the customize screen. Opening slides the content in from the right while the skins bar,
 * the button row and the top menu slide to rest at 0, and hiding sends each of them back off
 * screen. The stylist's confirm-buy popup fades its mask to 0.6 and scales open, or fades and
 * shrinks away. Every animation raises ScreenManager.Animating before it starts and hands
 * completion to EndShow, EndHide, EndOpenPopup or EndHidePopup.
 */
using UnityEngine;
using DG.Tweening;

public partial class ScreenCustomize : MonoBehaviour, IScreen
{
    // Show has put content at x = 600; Start put the bottom bars and the top menu off screen.
    void AnimateOpen()
    {
        ScreenManager.Instance.Animating = true;
        content.DOLocalMoveX(0f, 0.3f).SetEase(Ease.OutBack).OnComplete(EndShow);
        bottomSkinsTransform.DOLocalMoveY(0f, 0.3f);
        buttons.DOLocalMoveY(0f, 0.3f);
        topMenu.DOLocalMoveY(0f, 0.3f);
    }

    void AnimateHide()
    {
        ScreenManager.Instance.Animating = true;
        content.DOLocalMoveX(600f, 0.3f).SetEase(Ease.InBack).OnComplete(EndHide);
        bottomSkinsTransform.DOLocalMoveY(-260f, 0.3f);
        buttons.DOLocalMoveY(-150f, 0.3f);
        topMenu.DOLocalMoveY(100f, 0.3f);
    }

    // The stylist's confirm-buy popup (Buy with enough coins).
    void ShowPopup()
    {
        // popupOpen turns true before the tween starts, so it already reads true while the popup
        // is still growing.
        popupOpen = true;
        labelMessage.text = Localization.Get("MessageConfirmBuySkin");
        contentPopupStylist.gameObject.SetActive(true);
        popup.localScale = Vector3.zero;
        spriteBackgroundMask.alpha = 0f;

        ScreenManager.Instance.Animating = true;
        DOTween.ToAlpha(() => spriteBackgroundMask.color, x => spriteBackgroundMask.color = x, 0.6f, 0.2f);
        popup.DOScale(1f, 0.3f).SetEase(Ease.OutBack).OnComplete(EndOpenPopup);
    }

    void HidePopup()
    {
        popupOpen = false;

        ScreenManager.Instance.Animating = true;
        DOTween.ToAlpha(() => spriteBackgroundMask.color, x => spriteBackgroundMask.color = x, 0f, 0.2f);
        popup.DOScale(0f, 0.2f).SetEase(Ease.InBack).OnComplete(EndHidePopup);
    }
}
