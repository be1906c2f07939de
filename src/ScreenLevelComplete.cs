/*
 * Handles the level-complete screen: moving on, returning to the menu, restarting, opening skin
 * customization, voting on the stage and sharing it. ButtonNext and ButtonMenu first hide this
 * screen, then choose what follows by stage type. They load the next stage in place when one
 * exists, and otherwise show stage select or the workshop. A vote updates its label at once and
 * blocks further votes until VoteFail reverts it; the request goes through InternetChecker.
 * Sharing turns off this screen and the in-game screen while a screenshot is made, and
 * EndScreenshot turns them back on.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public partial class ScreenLevelComplete : MonoBehaviour, IScreen
{

    public UISprite spriteBackgroundMask;
    public Transform content;
    public Transform skin;
    /// <summary>
    /// Taken in Start before the frame wait.
    /// </summary>
    private Vector3 skinStartPosition;
    public Transform likes;
    public GameObject buttonsVote;
    public GameObject voted;
    public UILabel labelLikes;
    public UILabel labelDislikes;
    public UILabel labelVoted;
    public Stage stageToVote;
    /// <summary>
    /// Counts shown before any vote; VoteFail restores the labels to these values.
    /// </summary>
    private int qtyLikes;
    private int qtyDislikes;
    public UILabel labelEarnedCoins;
    public UILabel labelWatchVideo;
    public Transform watchVideo;
    public Transform earnedCoins;
    public bool started;
    private bool stageAlreadyCompleted;
    public Transform shareMessage;
    /// <summary>
    /// Set by ButtonCustomize, and cleared by ScreenCustomize's EndHide if this screen is still
    /// active.
    /// </summary>
    public bool stopSound;
    /// <summary>
    /// Blocks a second like or dislike; VoteFail clears it.
    /// </summary>
    public bool clickedLike;
    private bool like;

    IEnumerator Start()
    {
        // The watchVideo offset and skinStartPosition are set before the frame wait; the
        // deactivation happens after it.
        watchVideo.SetLocalPositionX(-480f);
        skinStartPosition = skin.localPosition;
        yield return new WaitForEndOfFrame();
        gameObject.SetActive(false);
        started = true;
    }

    private void PlayVictorySound()
    {
        // Pitch varies between 0.95 and 1.05, so repeated wins sound slightly different.
        float pitch = UnityEngine.Random.Range(0.95f, 1.05f);

        SoundManager.PlaySFX("victory", false, 0f, float.MaxValue, pitch);
    }

    public void Back()
    {
        if (!ScreenManager.Instance.Animating)
        {
            ButtonMenu();
        }
    }

    void ShowShareMessage()
    {
        // Collapses the share message to height 0 while keeping its width.
        shareMessage.localScale = new Vector2(1f, 0f);
    }

    void DelayAnimateSkin()
    {
        AnimateSkin();
    }

    void EndHide()
    {
        ScreenManager.Instance.Animating = false;
        gameObject.SetActive(false);
    }

    private void ButtonNext()
    {
        if (!ScreenManager.Instance.Animating)
        {
            ScreenManager.Instance.Hide(this);

            switch (GameManager.Instance.currentStageType)
            {
                case GameManager.StageType.Normal:
                    // When a next stage exists, it is loaded at once, the in-game screen is reset
                    // and play resumes. Otherwise stage select is shown.
                    if (ScreenManager.Instance.screenStageSelect.AdvanceToNextStage())
                    {

                        StageManager.Instance.LoadStage(ScreenManager.Instance.screenStageSelect.CurrentStage().stage);
                        ScreenManager.Instance.screenIngame.ResetScreen();
                        GameManager.Instance.Playing = true;
                    }
                    else
                    {
                        ScreenManager.Instance.Show(ScreenManager.Instance.screenStageSelect);
                    }

                    break;

                case GameManager.StageType.My:
                    if (ScreenManager.Instance.screenWorkshop.AdvanceToNextStageMyLevels())
                    {

                        StageManager.Instance.LoadStage(ScreenManager.Instance.screenWorkshop.CurrentStageMyLevels());
                        ScreenManager.Instance.screenIngame.ResetScreen();
                        GameManager.Instance.Playing = true;
                    }
                    else
                    {
                        ScreenManager.Instance.Show(ScreenManager.Instance.screenWorkshop);
                    }

                    break;

                case GameManager.StageType.Top10:

                    if (ScreenManager.Instance.screenWorkshop.AdvanceToNextStageTop10())
                    {
                        StageManager.Instance.LoadStage(ScreenManager.Instance.screenWorkshop.CurrentStageTop10());
                        ScreenManager.Instance.screenIngame.ResetScreen();
                        GameManager.Instance.Playing = true;
                    }
                    else
                    {
                        ScreenManager.Instance.Show(ScreenManager.Instance.screenWorkshop);
                    }

                    break;

                case GameManager.StageType.Random:
                    // Random stages go straight to another random stage.
                    ScreenManager.Instance.screenWorkshop.LoadRandomStage();
                    break;

                case GameManager.StageType.Search:
                    ScreenManager.Instance.Show(ScreenManager.Instance.screenWorkshop);
                    break;
            }

        }
    }

    public void ButtonMenu()
    {
        if (!ScreenManager.Instance.Animating)
        {
            ScreenManager.Instance.Hide(this);
            StageManager.Instance.qtyRestart = 0;

            switch (GameManager.Instance.currentStageType)
            {
                case GameManager.StageType.Normal:
                    ScreenManager.Instance.Show(ScreenManager.Instance.screenStageSelect);
                    break;

                case GameManager.StageType.My:
                    ScreenManager.Instance.Show(ScreenManager.Instance.screenWorkshop);
                    break;

                case GameManager.StageType.Top10:
                    ScreenManager.Instance.Show(ScreenManager.Instance.screenWorkshop);
                    break;

                case GameManager.StageType.Random:
                    // Leaving random play resets the count of completed random stages.
                    SaveManager.Instance.qtyRandomCompleted = 0;
                    ScreenManager.Instance.Show(ScreenManager.Instance.screenWorkshop);
                    break;

                case GameManager.StageType.Search:
                    ScreenManager.Instance.Show(ScreenManager.Instance.screenWorkshop);
                    break;
            }
        }
    }

    public void ButtonRestart()
    {
        if (!ScreenManager.Instance.Animating)
        {
            // Clears the restart count, reloads from the original stage and resumes play.
            StageManager.Instance.qtyRestart = 0;
            StageManager.Instance.LoadStage(StageManager.Instance.currentStageOriginal);
            ScreenManager.Instance.Hide(this);
            ScreenManager.Instance.screenIngame.ResetScreen();
            GameManager.Instance.Playing = true;
        }
    }

    public void ButtonCustomize()
    {
        if (!ScreenManager.Instance.Animating)
        {
            // stopSound stays true until ScreenCustomize's EndHide clears it.
            stopSound = true;
            ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenCustomize);
        }
    }

    public void ButtonLike()
    {
        if (!clickedLike)
        {
            like = true;

            // The label shows the count plus one at once, before the server call. For example, 12
            // likes show 13.
            labelLikes.text = (qtyLikes + 1).ToString();
            stageToVote = StageManager.Instance.currentStageOriginal;

            // The request sends currentStage's id, while stageToVote keeps currentStageOriginal.
            InternetChecker.Instance.CheckInternetAndExecuteOnServer("LikeStage", new string[] { StageManager.Instance.currentStage.id.ToString() });
            clickedLike = true;
        }
    }

    public void ButtonDislike()
    {
        if (!clickedLike)
        {
            like = false;

            labelDislikes.text = (qtyDislikes + 1).ToString();
            stageToVote = StageManager.Instance.currentStageOriginal;

            InternetChecker.Instance.CheckInternetAndExecuteOnServer("DislikeStage", new string[] { StageManager.Instance.currentStage.id.ToString() });
            clickedLike = true;
        }
    }

    public void VoteFail()
    {
        // Re-enables voting and restores the counts shown before the vote.
        clickedLike = false;
        labelLikes.text = qtyLikes.ToString();
        labelDislikes.text = qtyDislikes.ToString();
    }

    public void ButtonShare()
    {
        // Both screens are turned off before the screenshot is loaded; EndScreenshot turns them
        // back on.
        gameObject.SetActive(false);
        ScreenManager.Instance.screenIngame.gameObject.SetActive(false);

        ScreenManager.Instance.screenshotContent.LoadScreenshotStage(StageManager.Instance.currentStageOriginal, GeneralSharing.ShareType.CompletedLevel);
        GeneralSharing.Instance.shareCode = StageManager.Instance.currentStageOriginal.shareCode;
        GeneralSharing.Instance.OnMediaSharingClick(GeneralSharing.ShareType.CompletedLevel);
    }

    public void EndScreenshot()
    {
        // Hides the screenshot content before re-enabling this screen and the in-game screen.
        ScreenManager.Instance.screenshotContent.DisableQuestionMarks();
        ScreenManager.Instance.screenshotContent.gameObject.SetActive(false);
        gameObject.SetActive(true);

        ScreenManager.Instance.screenIngame.gameObject.SetActive(true);
    }
}
