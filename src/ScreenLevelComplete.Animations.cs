/*
 * Opens and closes the level-complete popup. Show pays coins by stage type, and on a first
 * completion it updates chapter counts, leaderboards and achievements. It fills the vote panel for
 * shared stages, fades the mask in and scales the content open, then starts the share message and
 * the skin's jump. VoteSuccess applies an accepted vote to the counters, the stage and the Top10
 * button.
 */
using UnityEngine;
using DG.Tweening;

public partial class ScreenLevelComplete : MonoBehaviour, IScreen
{
    // Shown over the board by GameManager.LevelComplete, before the next stage is unlocked.
    public void Show()
    {
        Stage stage = StageManager.Instance.currentStageOriginal;
        GameManager.StageType type = GameManager.Instance.currentStageType;
        // Top10, Random and Search count as shared; any other type but Normal, My included, gets
        // no coins and no vote panel.
        bool shared = type == GameManager.StageType.Top10 || type == GameManager.StageType.Random || type == GameManager.StageType.Search;

        // Only a first completion pays and counts; a replay pays nothing.
        stageAlreadyCompleted = stage.Completed;
        int coins = 0;

        if (!stageAlreadyCompleted)
        {
            SaveManager.Instance.SetCompleteStage(stage.id);

            if (type == GameManager.StageType.Normal)
            {
                coins = StoreManager.coinsNormalLevel;
                int chapter = ScreenManager.Instance.screenChapterSelect.currentButton.chapterIndex;

                SaveManager.Instance.chaptersQtyStagesCompleted[chapter]++;
                SaveManager.Instance.UpdateChapterStagesCompleted();
                SaveManager.Instance.UpdateLeaderboardChapterStagesCompleted();
                // The achievement gets the chapter's 1-based number and its percent done: 6 of 20
                // stages in chapter index 2 gives UpdateAchievementChapters(3, 30).
                SaveManager.Instance.UpdateAchievementChapters(chapter + 1, (float)SaveManager.Instance.chaptersQtyStagesCompleted[chapter] / SaveManager.Instance.qtyStageInChapters[chapter] * 100);

                // The completed-game check runs only while that skin is still locked.
                if (!StageManager.Instance.playerSkins[StoreManager.skinCompletedGame].unlocked && SaveManager.Instance.IsGameCompleted())
                {
                    StoreManager.Instance.UnlockAchievementSkin(StoreManager.skinCompletedGame, true);
                }
            }
            else if (shared)
            {
                coins = StoreManager.coinsWorkshopLevel;
                SaveManager.Instance.UpdateLeaderboardWorkshopStagesCompleted();
            }

            SaveManager.Instance.UpdateAchievementLevels();

            if (coins > 0)
            {
                SaveManager.Instance.Money += coins;
            }
        }

        // A replay shows +0 with the coin badge hidden.
        labelEarnedCoins.text = "+" + coins;
        earnedCoins.gameObject.SetActive(coins > 0);

        // Votes: a shared stage not yet voted gets the buttons, else the voted mark.
        likes.gameObject.SetActive(shared);
        if (shared)
        {
            qtyLikes = stage.likes;
            qtyDislikes = stage.dislikes;
            labelLikes.text = qtyLikes.ToString();
            labelDislikes.text = qtyDislikes.ToString();
            labelVoted.text = Localization.Get("Voted");
            // A fresh vote starts with no like clicked.
            clickedLike = false;

            // Exactly one of the vote buttons and the voted mark is active.
            buttonsVote.SetActive(!stage.Voted);
            voted.SetActive(stage.Voted);
        }

        gameObject.SetActive(true);
        PlayVictorySound();

        spriteBackgroundMask.alpha = 0f;
        content.localScale = Vector3.zero;

        ScreenManager.Instance.Animating = true;
        DOTween.ToAlpha(() => spriteBackgroundMask.color, x => spriteBackgroundMask.color = x, 0.6f, 0.2f);
        content.DOScale(1f, 0.3f).SetEase(Ease.OutBack).OnComplete(EndShow);

        ShowShareMessage();
        shareMessage.DOScale(Vector3.one, 0.3f).SetDelay(0.5f);
        // The skin's jump is scheduled for 0.3 s, when the content's scale-in ends.
        Invoke("DelayAnimateSkin", 0.3f);
    }

    public void Hide()
    {
        ScreenManager.Instance.Animating = true;
        DOTween.ToAlpha(() => spriteBackgroundMask.color, x => spriteBackgroundMask.color = x, 0f, 0.2f);
        // The content shrinks over 0.25 s, a little longer than the 0.2 s fade.
        content.DOScale(0f, 0.25f).SetEase(Ease.InBack).OnComplete(EndHide);
    }

    void EndShow()
    {
        ScreenManager.Instance.Animating = false;
    }

    // The skin jumps once for joy.
    void AnimateSkin()
    {
        skin.localPosition = skinStartPosition;
        skin.DOLocalMoveY(skinStartPosition.y + 40f, 0.2f).SetEase(Ease.OutQuad).OnComplete(() => skin.DOLocalMoveY(skinStartPosition.y, 0.2f).SetEase(Ease.InQuad));
    }

    // The server took the vote: the counts stay, and the stage lists show them.
    public void VoteSuccess()
    {
        // The counters start from the stage's values copied in Show, so a like on 4 likes shows 5.
        if (like)
        {
            qtyLikes++;
        }
        else
        {
            qtyDislikes++;
        }

        stageToVote.likes = qtyLikes;
        stageToVote.dislikes = qtyDislikes;
        labelLikes.text = qtyLikes.ToString();
        labelDislikes.text = qtyDislikes.ToString();

        // Only the Top10 list's button is refreshed here.
        if (GameManager.Instance.currentStageType == GameManager.StageType.Top10)
        {
            ScreenManager.Instance.screenWorkshop.currentButtonTop10.UpdateLikes();
            ScreenManager.Instance.screenWorkshop.currentButtonTop10.UpdateDislikes();
        }

        buttonsVote.SetActive(false);
        voted.SetActive(true);
    }
}
