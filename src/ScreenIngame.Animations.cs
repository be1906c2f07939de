/*
 * Drives the in-game screen's slides and its hint flow. ButtonSolution or ButtonHelp opens the ask
 * popup. ButtonYesSolution either spends a solution or, when none are left, opens the buy popup.
 * After that it restarts the stage and calls NextSolution to point the arrow at each move in turn,
 * and WrongMoveSolution ends the hint. AskForHelp raises a helper character offering the same
 * popup. Every Button method does nothing while ScreenManager.Animating is set, and both hint
 * popups pause play through GameManager.Playing.
 */
using DG.Tweening;
using UnityEngine;

public partial class ScreenIngame : MonoBehaviour, IScreen
{
    /// <summary>
    /// True from AskForHelp until HideHelper or ResetScreen clears it; it keeps the helper from
    /// rising twice, and it tells ResetScreen whether the npc needs moving back down.
    /// </summary>
    private bool helperShown;

    void AnimateOpen()
    {
        ScreenManager.Instance.Animating = true;
        topMenu.DOLocalMoveY(0f, 0.3f).SetEase(Ease.OutBack).OnComplete(EndShow);

        // Shared stages show their likes at once; my stages once the server has answered.
        GameManager.StageType type = GameManager.Instance.currentStageType;
        // Normal stages never get the likes bar from here; My stages only once
        // likesDislikesReceived is true.
        if (type != GameManager.StageType.Normal && (type != GameManager.StageType.My || StageManager.Instance.currentStageOriginal.likesDislikesReceived))
        {
            ShowLikesDislikes();
        }
    }

    void AnimateHide()
    {
        KillTutorialHand();

        ScreenManager.Instance.Animating = true;
        // Only the top menu's tween calls EndHide; the likes bar goes to 152, its hidden height,
        // with no callback.
        topMenu.DOLocalMoveY(100f, 0.3f).OnComplete(EndHide);
        likesDislikes.DOLocalMoveY(152f, 0.3f);
    }

    // Everything back to a plain board: no hint, no popup, no helper.
    public void ResetScreen()
    {
        // -1 so that the next NextSolution call lands on index 0.
        indexSolution = -1;
        GameManager.Instance.solutionActive = false;
        arrow.gameObject.SetActive(false);
        wrong.gameObject.SetActive(false);

        popupAskSolutionObjects.gameObject.SetActive(false);
        popupBuySolution.gameObject.SetActive(false);
        spriteBackgroundMask.alpha = 0f;
        spriteBackgroundMask2.alpha = 0f;

        // Completed, not just killed, so a pending callback still clears Animating.
        DOTween.Kill(solutionsTopMenu, true);
        DOTween.Kill(likesDislikes, true);
        DOTween.Kill(npc, true);
        // 400 and 152 are the same hidden heights these bars tween to elsewhere in this file.
        solutionsTopMenu.SetLocalPositionY(400f);
        likesDislikes.SetLocalPositionY(152f);

        // The npc is put back down only when the helper was up; otherwise its position is left as
        // it is.
        if (helperShown)
        {
            npc.SetLocalPositionY(-100f);
        }

        helperShown = false;
        colliderHelpButton.enabled = false;
        popupNeedHelp.gameObject.SetActive(false);
    }

    // Stage 1: a hand slides to the right until the first move right (KillTutorialHand).
    void ShowHand()
    {
        tutorialEnabled = true;
        HandLoop();
    }

    void HandLoop()
    {
        if (!tutorialEnabled)
        {
            return;
        }

        // Each pass restarts hidden at x = -150. The hand fades in over 0.3 s and slides to 150
        // from 0.3 s to 1.1 s. It then fades out until 1.4 s, and that fade's completion calls
        // HandLoop again, so the cycle repeats every 1.4 s while tutorialEnabled stays true.
        spriteTutorialHand.alpha = 0f;
        spriteTutorialHand.cachedTransform.SetLocalPositionX(-150f);

        DOTween.ToAlpha(() => spriteTutorialHand.color, x => spriteTutorialHand.color = x, 1f, 0.3f).SetId("fadeIn");
        spriteTutorialHand.cachedTransform.DOLocalMoveX(150f, 0.8f).SetDelay(0.3f);
        DOTween.ToAlpha(() => spriteTutorialHand.color, x => spriteTutorialHand.color = x, 0f, 0.3f).SetDelay(1.1f).SetId("fadeOut").OnComplete(HandLoop);
    }

    public void ShowLikesDislikes()
    {
        labelLikes.text = StageManager.Instance.currentStageOriginal.likes.ToString();
        labelDislike.text = StageManager.Instance.currentStageOriginal.dislikes.ToString();
        likesDislikes.DOLocalMoveY(0f, 0.3f);
    }

    #region Hints

    // Top menu's solution button.
    public void ButtonSolution()
    {
        // Needs this screen current and idle, neither hint popup open, and a non-empty solution; a
        // stage without a solution ignores the button.
        if (!ScreenManager.Instance.Animating && ScreenManager.Instance.currentScreen == this &&
            !popupAskSolutionObjects.gameObject.activeSelf && !popupBuySolution.gameObject.activeSelf &&
            !string.IsNullOrEmpty(StageManager.Instance.currentStageOriginal.solution))
        {
            HideHelper();
            ShowAskSolution();
        }
    }

    // Help button of the helper's need-help popup.
    public void ButtonHelp()
    {
        // Unlike ButtonSolution it skips the current-screen, open-popup and empty-solution checks.
        if (!ScreenManager.Instance.Animating)
        {
            HideHelper();
            ShowAskSolution();
        }
    }

    // Free once a stage's hint was bought; else one solution; with none left, the buy popup.
    public void ButtonYesSolution()
    {
        if (ScreenManager.Instance.Animating)
        {
            return;
        }

        // A stage whose hint was already bought is not charged again. Example: with Solutions = 1
        // the count drops to 0 and the hint runs; the next unpurchased stage finds 0, so the ask
        // popup closes and the buy popup opens instead.
        if (!StageManager.Instance.currentStageOriginal.SolvePurchased)
        {
            if (SaveManager.Instance.Solutions <= 0)
            {
                HideAskSolution();
                ShowBuySolution();
                return;
            }

            SaveManager.Instance.Solutions--;
            SaveManager.Instance.SaveSolvedStage();
        }

        HideAskSolution();
        // Play resumes because ShowAskSolution had paused it.
        GameManager.Instance.Playing = true;

        // The stage starts again with the arrow on the first step.
        indexSolution = -1;
        wrong.gameObject.SetActive(false);
        // Moves indexSolution from -1 to 0 and points the arrow at the first letter before the
        // stage reloads.
        NextSolution();
        GameManager.Instance.solutionActive = true;
        StageManager.Instance.LoadStage(StageManager.Instance.currentStageOriginal);
    }

    // Closes the ask popup, or the helper's popup when that one shows.
    public void ButtonNoThanks()
    {
        if (!ScreenManager.Instance.Animating)
        {
            HideHelper();

            // The ask popup is closed only if it is open, so the mask and solutions bar are left
            // alone when just the helper's popup was up.
            if (popupAskSolutionObjects.gameObject.activeSelf)
            {
                HideAskSolution();
            }

            GameManager.Instance.Playing = true;
        }
    }

    public void ButtonBackBuySolution()
    {
        if (!ScreenManager.Instance.Animating)
        {
            // Animating is raised so no other button acts until the shrink's completion reaches
            // EndHideBuySolution.
            ScreenManager.Instance.Animating = true;
            DOTween.ToAlpha(() => spriteBackgroundMask2.color, x => spriteBackgroundMask2.color = x, 0f, 0.2f);
            solutionsTopMenu.DOLocalMoveY(400f, 0.3f);
            popupBuySolution.DOScale(0f, 0.2f).SetEase(Ease.InBack).OnComplete(EndHideBuySolution);

            GameManager.Instance.Playing = true;
        }
    }

    // The arrow points the way of the next letter (r, l, u, d) and goes away after the last.
    public void NextSolution()
    {
        indexSolution++;
        string solution = StageManager.Instance.currentStageOriginal.solution;

        // Past the last letter the arrow hides and the hint ends, e.g. for solution "rru" once the
        // index moves from 2 to 3.
        if (string.IsNullOrEmpty(solution) || indexSolution >= solution.Length)
        {
            arrow.gameObject.SetActive(false);
            GameManager.Instance.solutionActive = false;
            return;
        }

        // Degrees about z from pointing right: 'r' and any other letter keep 0, 'u' is 90, 'l'
        // 180, 'd' 270.
        float angle = 0f;
        switch (solution[indexSolution])
        {
            case 'u': angle = 90f; break;
            case 'l': angle = 180f; break;
            case 'd': angle = 270f; break;
        }

        arrow.localEulerAngles = new Vector3(0f, 0f, angle);
        arrow.gameObject.SetActive(true);
    }

    // The hint stops until a restart starts it again (ResetSolution).
    public void WrongMoveSolution()
    {
        GameManager.Instance.solutionActive = false;
        arrow.gameObject.SetActive(false);
        wrong.gameObject.SetActive(true);
    }

    // Sixth restart of the same stage: the helper comes up offering a hint.
    public void AskForHelp()
    {
        // Returns while the helper is already up or a hint arrow or wrong mark shows, so the
        // helper never covers a running hint.
        if (helperShown || arrow.gameObject.activeSelf || wrong.gameObject.activeSelf)
        {
            return;
        }

        helperShown = true;
        colliderHelpButton.enabled = true;
        popupNeedHelp.gameObject.SetActive(true);

        ScreenManager.Instance.Animating = true;
        // A pending slide of the npc, such as HideHelper's, is stopped so the two tweens do not
        // fight.
        DOTween.Kill(npc);
        npc.DOLocalMoveY(npcStartPosition.y, 0.3f).SetEase(Ease.OutBack).OnComplete(EndOpenPopup);
    }

    void HideHelper()
    {
        if (helperShown)
        {
            helperShown = false;
            colliderHelpButton.enabled = false;
            popupNeedHelp.gameObject.SetActive(false);
            // No Animating flag is raised here, so the helper sinks while the caller's popup
            // opens.
            npc.DOLocalMoveY(-100f, 0.3f);
        }
    }

    void ShowAskSolution()
    {
        GameManager.Instance.Playing = false;
        popupAskSolutionObjects.gameObject.SetActive(true);
        popupAskSolution.localScale = Vector3.zero;
        spriteBackgroundMask.alpha = 0f;

        ScreenManager.Instance.Animating = true;
        DOTween.ToAlpha(() => spriteBackgroundMask.color, x => spriteBackgroundMask.color = x, 0.6f, 0.2f);
        // Stops a running slide of the bar, e.g. from HideAskSolution, before it heads back to 0.
        DOTween.Kill(solutionsTopMenu);
        solutionsTopMenu.DOLocalMoveY(0f, 0.3f);
        popupAskSolution.DOScale(1f, 0.3f).SetEase(Ease.OutBack).OnComplete(EndOpenPopup);
    }

    // Closed at once; the solutions bar slides away.
    void HideAskSolution()
    {
        popupAskSolutionObjects.gameObject.SetActive(false);
        spriteBackgroundMask.alpha = 0f;
        solutionsTopMenu.DOLocalMoveY(400f, 0.3f);
    }

    void ShowBuySolution()
    {
        // Uses the second mask, spriteBackgroundMask2, not the ask popup's mask.
        GameManager.Instance.Playing = false;
        popupBuySolution.gameObject.SetActive(true);
        popupBuySolution.localScale = Vector3.zero;
        spriteBackgroundMask2.alpha = 0f;

        ScreenManager.Instance.Animating = true;
        DOTween.ToAlpha(() => spriteBackgroundMask2.color, x => spriteBackgroundMask2.color = x, 0.6f, 0.2f);
        DOTween.Kill(solutionsTopMenu);
        solutionsTopMenu.DOLocalMoveY(0f, 0.3f);
        popupBuySolution.DOScale(1f, 0.3f).SetEase(Ease.OutBack).OnComplete(EndShowBuySolution);
    }

    #endregion
}
