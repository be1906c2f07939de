/*
 * Drives the in-game screen for the stage being played. It sets the title, button colors and vote
 * counts for the current stage type. It swaps between the menu and gameplay music, keeping each
 * track's play position, and routes the back and restart actions. Back closes the buy-solution
 * popup first, then the ask-solution popup, and only then leaves the stage: normal stages go to
 * stage select, and the My, Top10, Random and Search types go to the workshop. The screen also
 * fills in solution pack prices and quantities, and switches colors and the character between the
 * normal and halloween themes.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;

public partial class ScreenIngame : MonoBehaviour, IScreen
{

    public GameObject devContent;
    public UISprite spriteTutorialHand;
    public UISprite spriteTitleBackground;
    public UISprite spriteTitleHeight;
    public UIButton buttonBack;
    public UIButton buttonRestart;
    public Transform popupAskSolutionObjects;
    public Transform popupAskSolution;
    public Transform solutionObjects;
    public Transform npc;
    public UISprite spriteBackgroundMask;
    public UISprite spriteShadow;
    public Transform popupNeedHelp;
    /// <summary>
    /// Recorded in Start before the npc is moved down.
    /// </summary>
    private Vector3 npcStartPosition;
    public Transform arrow;
    public Transform wrong;
    public GameObject labelNeedHelp;
    public BoxCollider colliderHelpButton;
    public Transform topMenu;
    public UILabel[] labelsPrices;
    public UILabel[] labelsQtys;
    public UILabel labelQtySolution;
    public Transform solutionsTopMenu;
    public UISprite spriteBackgroundMask2;
    public Transform popupBuySolution;
    /// <summary>
    /// -1 means no solution step has been shown. ResetSolution sets it back to -1 before calling
    /// NextSolution.
    /// </summary>
    public int indexSolution = -1;
    public UILabel labelStage;
    public UILabel labelCode;
    public GameObject labelsCode;
    public bool started;
    public GoogleAnalyticsV3 googleAnalytics;
    public Transform likesDislikes;
    public UILabel labelLikes;
    public UILabel labelDislike;
    public UISprite spriteBackgroundLikes;
    public Color colorBackgroundLikesNormal;
    public Color colorBackgroundLikesHalloween;
    public GameObject normalEinstein;
    public GameObject halloweenEinstein;
    public Color colorShadowNormal;
    public Color colorShadowHalloween;
    public UISprite spriteDialog;
    public UISprite spriteDialogBack;
    public Color colorDialogNormal;
    public Color colorDialogHalloween;
    public Color colorLabelHelpHalloween;
    public UILabel lblNeedHelp;

    /// <summary>
    /// True while the tutorial hand is running. KillTutorialHand does nothing when it is false.
    /// </summary>
    private bool tutorialEnabled;
    private float timeMusic;
    private bool startSolution;

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        spriteTutorialHand.alpha = 0f;
        // Stores the npc position before the npc is moved to y -100.
        npcStartPosition = npc.localPosition;
        spriteShadow.alpha = 0f;
        solutionsTopMenu.SetLocalPositionY(400f);
        npc.SetLocalPositionY(-100f);
        popupNeedHelp.SetLocalPositionY(-86f);
        spriteBackgroundMask2.alpha = 0f;
        likesDislikes.SetLocalPositionY(152f);
        topMenu.SetLocalPositionY(100f);
        SetQtys();

        // In test mode the screen stays active after setup.
        if (!GameManager.Instance.testMode)
        {
            gameObject.SetActive(false);
        }


        started = true;
    }

    public void SetTitle()
    {
        if (GameManager.Instance.currentStageType == GameManager.StageType.Normal)
        {

            labelsCode.SetActive(false);
            // Indices are zero-based but shown one-based. For example, chapterIndex 2 and
            // currentStage 4 show "3-5".
            labelStage.text = (ScreenManager.Instance.screenChapterSelect.currentButton.chapterIndex + 1).ToString() + "-" + (ScreenManager.Instance.screenStageSelect.currentStage + 1);
            labelStage.enabled = true;
        }
        else
        {
            labelStage.enabled = false;
            // Non-normal stages show their share code instead of a chapter-stage number.
            labelCode.text = StageManager.Instance.currentStageOriginal.shareCode;
            labelsCode.SetActive(true);
        }
    }

    public void KillTutorialHand()
    {
        if (tutorialEnabled)
        {
            // Kills the fade tweens by id and any tween on the hand's transform, then hides the
            // hand.
            DOTween.Kill("fadeOut");
            DOTween.Kill("fadeIn");
            DOTween.Kill(spriteTutorialHand.cachedTransform);
            spriteTutorialHand.alpha = 0f;

            tutorialEnabled = false;
        }
    }

    public void Show()
    {
        if (SaveManager.Instance.Music)
        {
            if (SoundManager.GetCurrentAudioSource() != null)
            {
                // Saves where the menu music stopped, so Hide can resume it from there.
                AudioFiles.Instance.musicMenuTime = SoundManager.GetCurrentAudioSource().time;
            }

            // The 2 second crossfade applies to this switch only; the duration is set back to 0
            // afterwards.
            SoundManager.SetCrossDuration(2f);
            SoundManager.Play(AudioFiles.Instance.musicGameplayLoop);
            // Resumes the gameplay loop at the position saved by the last Hide.
            SoundManager.GetCurrentAudioSource().time = AudioFiles.Instance.musicGameplayTime;
            SoundManager.SetCrossDuration(0f);


        }

        ResetScreen();
        KillTutorialHand();

        // Like and dislike counts are filled in only for types other than Normal and My.
        if (GameManager.Instance.currentStageType != GameManager.StageType.Normal && GameManager.Instance.currentStageType != GameManager.StageType.My)
        {
            print("SET LIKE DISLIKE");
            labelLikes.text = StageManager.Instance.currentStageOriginal.likes.ToString();
            labelDislike.text = StageManager.Instance.currentStageOriginal.dislikes.ToString();
        }

        if (GameManager.Instance.currentStageType == GameManager.StageType.Normal)
        {
            // Stage id 1 starts the tutorial hand.
            if (StageManager.Instance.currentStage.id == 1)
            {
                ShowHand();
            }

            // Normal stages take their button and title colors from the selected chapter button.
            // Other types copy the workshop screen's colors.
            Color color = ScreenManager.Instance.screenChapterSelect.currentButton.colorHeight;
            buttonBack.defaultColor = color;
            buttonBack.hover = color;
            buttonBack.pressed = ScreenManager.Instance.screenChapterSelect.currentButton.colorHeightDark;
            buttonRestart.defaultColor = color;
            buttonRestart.hover = color;
            buttonRestart.pressed = ScreenManager.Instance.screenChapterSelect.currentButton.colorHeightDark;
            spriteTitleBackground.color = ScreenManager.Instance.screenChapterSelect.currentButton.spriteRibbon.color;

            spriteTitleHeight.color = color;
        }
        else
        {
            Color color = ScreenManager.Instance.screenWorkshop.uibuttonBack.defaultColor;
            buttonBack.defaultColor = color;
            buttonBack.hover = color;
            buttonBack.pressed = ScreenManager.Instance.screenWorkshop.uibuttonBack.pressed;
            buttonRestart.defaultColor = color;
            buttonRestart.hover = color;
            buttonRestart.pressed = ScreenManager.Instance.screenWorkshop.uibuttonBack.pressed;
            spriteTitleBackground.color = ScreenManager.Instance.screenWorkshop.spriteTitle.color;
            spriteTitleHeight.color = ScreenManager.Instance.screenWorkshop.spriteTitleHeight.color;
        }

        gameObject.SetActive(true);
        GameManager.Instance.Playing = true;

        AnimateOpen();
    }

    public void Hide()
    {
        if (SaveManager.Instance.Music)
        {
            if (SoundManager.GetCurrentAudioSource() != null)
            {
                // Mirrors Show: saves the gameplay position and crossfades back to the menu loop
                // at its saved time.
                AudioFiles.Instance.musicGameplayTime = SoundManager.GetCurrentAudioSource().time;
            }

            SoundManager.SetCrossDuration(2f);
            SoundManager.Play(AudioFiles.Instance.musicMenuLoop);
            SoundManager.GetCurrentAudioSource().time = AudioFiles.Instance.musicMenuTime;
            SoundManager.SetCrossDuration(0f);


        }

        AnimateHide();
    }

    public void Back()
    {
        if (!ScreenManager.Instance.Animating)
        {
            if (popupBuySolution.gameObject.activeSelf)
            {
                ButtonBackBuySolution();
            }
            else if (popupAskSolutionObjects.gameObject.activeSelf)
            {
                ButtonNoThanks();
            }
            else
            {
                ButtonBack();
            }
        }
    }

    void EndShow()
    {
        ScreenManager.Instance.Animating = false;
    }

    void EndHide()
    {
        ScreenManager.Instance.Animating = false;
        gameObject.SetActive(false);
    }

    public void ButtonBack()
    {
        if (!ScreenManager.Instance.Animating)
        {
            // Stops move checks and play, and clears the restart count, before leaving the stage.
            GameManager.Instance.checkMove = false;
            GameManager.Instance.Playing = false;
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
                    // Leaving a random stage resets the count of completed random stages.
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
            // Clears any visible solution hint first, then reloads the stage from its original.
            ResetSolution();
            StageManager.Instance.LoadStage(StageManager.Instance.currentStageOriginal);
        }
    }

    public void ButtonDev()
    {
        devContent.SetActive(!devContent.activeSelf);
    }

    void EndOpenPopup()
    {
        ScreenManager.Instance.Animating = false;
    }

    void ResetSolution()
    {
        // Runs only when the wrong marker or the arrow is visible. It resets indexSolution to -1
        // before NextSolution and turns solutionActive back on.
        if (wrong.gameObject.activeSelf || arrow.gameObject.activeSelf)
        {
            indexSolution = -1;
            wrong.gameObject.SetActive(false);
            NextSolution();
            GameManager.Instance.solutionActive = true;
        }
    }

    public void SetPrices()
    {
        for (int i = 0; i < labelsPrices.Length; i++)
        {
            // Product ids end in the label index. For example, index 2 reads the item ending in
            // "solutions2".
            PurchasableItem item = Unibiller.GetPurchasableItemById("com.fennotix.mrsquare.solutions" + i);
            string localPrice = item.localizedPriceString;

            // Keeps the existing label text when no localized price is available.
            if (!string.IsNullOrEmpty(localPrice))
            {
                labelsPrices[i].text = localPrice;
            }
        }
    }

    public void SetQtys()
    {
        for (int i = 0; i < labelsQtys.Length; i++)
        {
            // StoreManager.qtySolutions must have at least as many entries as labelsQtys.
            labelsQtys[i].text = StoreManager.qtySolutions[i].ToString();
        }
    }

    public void UpdateSolutionLabels()
    {
        labelQtySolution.text = SaveManager.Instance.Solutions.ToString();
    }

    public void ButtonBuySolution()
    {
        // The product suffix is the single character at index 11 of the pressed button's parent
        // name. For example, '2' buys "solutions2".
        StoreManager.Instance.BuyItem("solutions" + UIButton.current.transform.parent.name[11]);
    }

    void EndShowBuySolution()
    {
        ScreenManager.Instance.Animating = false;
    }

    void EndHideBuySolution()
    {
        ScreenManager.Instance.Animating = false;
        popupBuySolution.gameObject.SetActive(false);
    }

    public void ButtonHalloween()
    {
        // Toggles the theme flag, saves it with ES2 under "HalloweenActive", then has StageManager
        // apply the theme.
        StageManager.Instance.halloweenActive = !StageManager.Instance.halloweenActive;

        ES2.Save(StageManager.Instance.halloweenActive, "HalloweenActive");

        StageManager.Instance.ChangeTheme();
    }

    public void MakeThemeChanges()
    {
        // The halloween theme uses the halloween colors. The normal theme restores the normal
        // colors and makes the help label white.
        if (StageManager.Instance.halloweenActive)
        {
            spriteBackgroundLikes.color = colorBackgroundLikesHalloween;
            spriteShadow.color = colorShadowHalloween;
            spriteDialog.color = colorDialogHalloween;
            spriteDialogBack.color = colorDialogHalloween;
            lblNeedHelp.color = colorLabelHelpHalloween;
        }
        else
        {
            spriteBackgroundLikes.color = colorBackgroundLikesNormal;
            spriteShadow.color = colorShadowNormal;
            spriteDialog.color = colorDialogNormal;
            spriteDialogBack.color = colorDialogNormal;
            lblNeedHelp.color = Color.white;
        }

        // Exactly one character object is active, matching the theme flag.
        normalEinstein.SetActive(!StageManager.Instance.halloweenActive);
        halloweenEinstein.SetActive(StageManager.Instance.halloweenActive);
    }
}
