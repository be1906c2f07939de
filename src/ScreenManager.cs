/*
 * Runs the menu screens: it picks the localization language, plays a timed loading fade and tracks
 * which IScreen is current in the openScreens list. Show replaces all open screens with one
 * screen, ShowUpon stacks one on top, and both Hide overloads fall back to the last entry of
 * openScreens. Escape sends Back to the current screen unless HeyzapAds.onBackPressed handles it
 * first. It also steps through StageManager's stage list, fills coin labels from SaveManager, and
 * switches the game screen and GameManager.Playing together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class ScreenManager : MonoBehaviour
{
    public UILabel labelStageId;

    public IScreen currentScreen;
    public IScreen lastScreen;

    public ScreenIngame screenIngame;
    public ScreenMainMenu screenMainMenu;
    public ScreenChapterSelect screenChapterSelect;
    public ScreenStageSelect screenStageSelect;
    public ScreenLevelComplete screenLevelComplete;
        public ScreenWorkshop screenWorkshop;
    public ScreenCustomize screenCustomize;
    public ScreenAbout screenAbout;
    public ScreenShop screenShop;

    public ScreenshotContent screenshotContent;

    //Screens comuns(Loading screen e Alerts)
    public GameObject gameScreenGameObj;

    public UIWidget widgetLoading;

    public AnimationCurve animationCurveMovement;

    /// <summary>
    /// Counts overlapping animations through Animating rather than a single flag.
    /// </summary>
    public int qtyAnimations = 0;
    public float screenAspect = 0f;

    /// <summary>
    /// Ordered by opening; after a Hide, the last entry becomes currentScreen.
    /// </summary>
    public List<IScreen> openScreens = new List<IScreen>();

    private static ScreenManager instance;
    public static ScreenManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<ScreenManager>();
            }

            return instance;
        }
    }

    /// <summary>
    /// Setting true increments and false decrements. Example: two true sets and one false set still
    /// leave Animating true.
    /// </summary>
    public bool Animating
    {
        get
        {
            return qtyAnimations > 0;
        }

        set
        {
            if (value)
            {
                qtyAnimations++;
            }
            else
            {
                qtyAnimations--;
            }
        }
    }

    // Use this for initialization
    void Awake()
    {
        print("LANGUAGE:" + Application.systemLanguage);

        // The seven listed languages use their enum name as the language key, both Chinese values
        // map to "ChineseSimplified", and any other language falls back to English.
        if (Application.systemLanguage == SystemLanguage.Portuguese || Application.systemLanguage == SystemLanguage.Spanish ||
        Application.systemLanguage == SystemLanguage.French || Application.systemLanguage == SystemLanguage.German ||
         Application.systemLanguage == SystemLanguage.Italian || Application.systemLanguage == SystemLanguage.Korean ||
         Application.systemLanguage == SystemLanguage.Japanese)
        {
            Localization.language = Application.systemLanguage.ToString();
        }
        else if (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.Chinese)
        {
            Localization.language = "ChineseSimplified";
        }
        else
        {
            Localization.language = "English";
        }

        DOTween.Init();
        instance = this;
        // Example: a 1080 by 1920 portrait screen gives about 1.78.
        screenAspect = (float)Screen.height / Screen.width;
    }

    //Mostra a tela de loading
    void Start()
    {
        // The loading widget starts opaque, starts fading to zero after 2 seconds over 1 second,
        // and the main menu opens at 2.5 seconds; test mode skips all of this and opens the
        // in-game screen with devContent.
        if (!GameManager.Instance.testMode)
        {
            widgetLoading.alpha = 1f;
            ScreenManager.Instance.DisableGameScreenAndStopPlaying();

            DOTween.ToAlpha(() => widgetLoading.color, x => widgetLoading.color = x, 0f, 1f).SetDelay(2f);
            Invoke("OpenMainMenu", 2.5f);
            Invoke("LoginServices", 1f);
        }
        else
        {
            ScreenManager.Instance.EnableGameScreenAndStartPlaying();
            Show(screenIngame);
            screenIngame.devContent.SetActive(true);
        }

        StartCoroutine(CheckScreens());
    }

    void LoginServices()
    {
        screenMainMenu.InitSocialPlatform();
    }

    void OpenMainMenu()
    {
        if (SaveManager.Instance.Music)
        {
            SoundManager.Play(AudioFiles.Instance.musicMenuLoop, true, null);
            SoundManager.SetCrossDuration(0f);
        }

        Show(screenMainMenu);
    }

    //Verifica todas as telas de algumas falhas de mudanca de estado
    //(Estados diferentes simultaneamente ou estados iguais repetidas vezes, gerando erros)
    IEnumerator CheckScreens()
    {
        // Waits for the end of the first frame, then activates any screen whose started flag is
        // still false.
        yield return new WaitForEndOfFrame();

        if (!screenIngame.started)
        {
            screenIngame.gameObject.SetActive(true);
        }
        if (!screenChapterSelect.started)
        {
            screenChapterSelect.gameObject.SetActive(true);
        }
        if (!screenStageSelect.started)
        {
            screenStageSelect.gameObject.SetActive(true);
        }
        if (!screenLevelComplete.started)
        {
            screenLevelComplete.gameObject.SetActive(true);
        }
        if (!screenWorkshop.started)
        {
            screenWorkshop.gameObject.SetActive(true);
        }
        if (!screenCustomize.started)
        {
            screenCustomize.gameObject.SetActive(true);
        }
        if (!screenAbout.started)
        {
            screenAbout.gameObject.SetActive(true);
        }
        if (!screenShop.started)
        {
            screenShop.gameObject.SetActive(true);
        }
    }

    void Update()
    {
        // Unity reports the Android back button as Escape.
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            // When the ad layer reports that it handled the press, the screen gets no Back call.
            if (HeyzapAds.onBackPressed())
            {
                return;
            }

            // Nothing is shown before the main menu opens.
            if (currentScreen != null)
            {
                currentScreen.Back();
            }
        }
    }

    //Usado pra controlar estados de telas, quando abrir telas em cima sem fechar as anteriores
    public void Show(IScreen screen)
    {
        lastScreen = currentScreen;
        currentScreen = screen;

        currentScreen.Show();

        // Hides every open screen, those shown with ShowUpon included; Hide points currentScreen
        // at what is left, so the new screen is made current again.
        while (openScreens.Count > 0)
        {
            Hide(openScreens[0]);
        }

        currentScreen = screen;
        openScreens.Add(currentScreen);
    }

    /// <summary>
    /// Stacks the screen over the current one without hiding anything.
    /// </summary>
    public void ShowUpon(IScreen screen)
    {
        lastScreen = currentScreen;
        currentScreen = screen;

        currentScreen.Show();

        openScreens.Add(currentScreen);
    }

    /// <summary>
    /// When the list is empty after removal, currentScreen still refers to the screen just hidden.
    /// </summary>
    public void Hide()
    {
        currentScreen.Hide();

        openScreens.Remove(currentScreen);

        if (openScreens.Count > 0)
        {
            currentScreen = openScreens[openScreens.Count - 1];
        }
    }

    public void Hide(IScreen screen)
    {

        screen.Hide();

        openScreens.Remove(screen);

        if (openScreens.Count > 0)
        {
            currentScreen = openScreens[openScreens.Count - 1];
        }
    }

    //Avanca de fase
    public int stageIndex = 0;

    /// <summary>
    /// Stops at the last stage; ButtonPrevious stops at index 0, so stageIndex stays within
    /// stagesList.
    /// </summary>
    public void ButtonNext()
    {
        if (stageIndex < StageManager.Instance.stagesList.Count - 1)
        {
            stageIndex++;
            StageManager.Instance.LoadStage(StageManager.Instance.stagesList[stageIndex], true);
        }
    }

    //Volta de fase
    public void ButtonPrevious()
    {
        if (stageIndex > 0)
        {
            stageIndex--;

            StageManager.Instance.LoadStage(StageManager.Instance.stagesList[stageIndex], true);
        }
    }

    //Atualiza Label de moedas
    public void UpdateCoinLabels()
    {
        // Reads the value through SaveManager's Money property.
        string txtMoney = SaveManager.Instance.Money.ToString();

        Instance.screenChapterSelect.labelCoins.text = txtMoney;
        Instance.screenCustomize.labelCoins.text = txtMoney;
        Instance.screenShop.labelCoins.text = txtMoney;
    }

    //Desativa a tela e para o gameplay
    public void DisableGameScreenAndStopPlaying()
    {
        // The activeSelf check makes repeated calls no-ops, so Playing changes only when the
        // screen actually toggles; EnableGameScreenAndStartPlaying mirrors this.
        if (gameScreenGameObj.activeSelf)
        {
            gameScreenGameObj.SetActive(false);
            GameManager.Instance.Playing = false;
        }
    }

    //Inverso da funcao de cima
    public void EnableGameScreenAndStartPlaying()
    {
        if (!gameScreenGameObj.activeSelf)
        {
            gameScreenGameObj.SetActive(true);
            GameManager.Instance.Playing = true;
        }
    }
}
