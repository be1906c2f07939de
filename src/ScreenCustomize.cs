/*
 * Runs the skin-customization screen. It shows a scrolling grid with one button per player skin,
 * ordered by price. The centered button drives the name, the description, the lock icon and which
 * action button (select, selected, buy, like or rate) is visible. CreateScreen builds the grid on
 * the first Show; later shows only re-center on the saved skin. Centering events reach
 * OnCenterOnChild only between EndShow and Hide. Buying goes through ButtonBuy, a confirmation
 * popup and ButtonConfirmBuy, which unlocks the button's visuals and then selects the skin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public partial class ScreenCustomize : MonoBehaviour, IScreen
{

    public Transform content;
    public Transform skinParent;
    public Transform gridTransform;
    public UIGrid grid;
    public UILabel labelCoins;
    public Transform buttonSkin;
    public Transform buttonRandom;
    public UICenterOnChild centerOn;
    public UIScaleOnCenter scaleOnCenter;
    public GameObject lockObject;
    public GameObject buttonSelect;
    public GameObject buttonSelected;
    public GameObject buttonBuy;
    public GameObject buttonLike;
    public GameObject buttonRate;
    /// <summary>
    /// Points at the action button that is currently shown, so a switch can turn it off before
    /// showing another.
    /// </summary>
    private GameObject currentButton;
    public UILabel labelName;
    public UILabel labelDescription;
    public UILabel labelPrice;
    public Transform contentPopupStylist;
    public Transform popup;
    public UILabel labelMessage;
    public UILabel labelPricePopup;
    public Transform npc;
    public UISprite spriteBackgroundMask;
    /// <summary>
    /// Skin used for the "?" grid entry, whose id is handled as 999 in this class.
    /// </summary>
    public PlayerSkin randomSkin;
    public Transform bottomSkinsTransform;
    public Transform buttons;
    public Transform topMenu;
    public UIAtlas normalAtlas;
    public UIAtlas atlasGray;
    public bool started;
    /// <summary>
    /// Filled in price order by CreateScreen, in the same order the buttons are spawned into the
    /// grid.
    /// </summary>
    private ButtonSkin[] buttonsSkins;
    private bool created;
    /// <summary>
    /// Grid button to center on when the screen reopens. It starts as buttonRandom and moves to the
    /// saved or newly selected skin's button.
    /// </summary>
    private Transform currentButtonSkin;
    private bool fromMainMenu;
    private PlayerSkin currentPlayerSkin;
    /// <summary>
    /// Id of the skin whose button is centered, or 999 for the random entry. Each new center is
    /// compared against it, so repeated events for the same button change nothing.
    /// </summary>
    private int indexCentered;
    private GameObject centeredObject;
    public Transform currentSkin;
    private bool popupOpen;

    private void Awake()
    {
        // The selected-state button is the starting action button, because the saved skin is
        // centered first.
        currentButton = buttonSelected;
        buttonSelected.SetActive(true);
        // Prepares a pool of 40 skin-button instances for the Spawn calls in CreateScreen.
        buttonSkin.CreatePool(40);
    }

    IEnumerator Start()
    {
        // Waits for the end of the frame before moving the menus to their start offsets and
        // switching the object off. started is set only after this setup.
        yield return new WaitForEndOfFrame();
        bottomSkinsTransform.SetLocalPositionY(-260f);
        buttons.SetLocalPositionY(-150f);
        topMenu.SetLocalPositionY(100f);
        gameObject.SetActive(false);
        started = true;
    }

    public void CreateScreen()
    {
        // Sorting by price fixes both the grid order and the index order of buttonsSkins. For
        // example, prices 0, 200 and 100 give buttons in the order 0, 100, 200.
        List<PlayerSkin> skins = StageManager.Instance.playerSkins.OrderBy(o => o.price).ToList();
        buttonsSkins = new ButtonSkin[skins.Count];
        // Falls back to the random button when no skin id matches the saved skin.
        currentButtonSkin = buttonRandom;
        
        for (int i = 0; i < skins.Count; i++)
        {
            Transform buttonCreated = buttonSkin.Spawn(gridTransform);
            buttonsSkins[i] = buttonCreated.GetComponent<ButtonSkin>();
            buttonCreated.localScale = Vector3.one;
            // Buttons are named by price while the grid is laid out. The loop after Reposition
            // renames them to skin ids.
            buttonCreated.name = skins[i].price.ToString();

            if (SaveManager.Instance.Skin == skins[i].id)
            {
                currentButtonSkin = buttonCreated;
            }

            // Each button holds a copy of the skin, spawned from its cached transform and scaled
            // to 0.7.
            Transform transformSkin = skins[i].cachedTransform.Spawn(buttonCreated);
            transformSkin.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            transformSkin.gameObject.SetActive(true);
            buttonsSkins[i].playerSkin = transformSkin.GetComponent<PlayerSkin>();

            // Locked skins get the lock icon, and every sprite switches to the gray atlas.
            // UnlockButtonSkin and ButtonConfirmBuy undo both.
            if (!skins[i].unlocked)
            {
                buttonCreated.FindChild("Lock").gameObject.SetActive(true);

                foreach (UISprite spr in transformSkin.GetComponentsInChildren<UISprite>(true))
                {
                    spr.atlas = atlasGray;
                }
            }
        }

        grid.Reposition();
        centerOn.CenterOn(currentButtonSkin);
        // Fills in the name and description for the saved skin directly, since the center handler
        // is not subscribed yet.
        ChangeSkin(SaveManager.Instance.Skin);
        created = true;
        scaleOnCenter.enabled = true;

        // Renaming each button to its skin id lets UnlockButtonSkin find it with
        // skinIndex.ToString().
        for (int i = 0; i < buttonsSkins.Length; i++)
        {
            buttonsSkins[i].name = buttonsSkins[i].playerSkin.id.ToString();
        }
    }

    public void Show()
    {
        // Mutes the center-scale sound for 0.7 seconds, so the first centering is silent.
        scaleOnCenter.canPlaySound = false;
        scaleOnCenter.Invoke("EnablePlaySound", 0.7f);

        // fromMainMenu decides where ButtonBack goes. When the last screen is neither of these, it
        // keeps its old value.
        if (ScreenManager.Instance.lastScreen == ScreenManager.Instance.screenMainMenu)
        {
            fromMainMenu = true;
        }
        else if (ScreenManager.Instance.lastScreen == ScreenManager.Instance.screenLevelComplete)
        {
            fromMainMenu = false;
        }

        gameObject.SetActive(true);
        // Places content at x 600 before AnimateOpen runs.
        content.SetLocalPositionX(600f);
        AnimateOpen();
        // Starts as the saved skin id, so OnCenterOnChild ignores the centering on that skin's own
        // button.
        indexCentered = SaveManager.Instance.Skin;

        if (!created)
        {
            CreateScreen();
        }
        else
        {
            // On later shows the grid already exists, so only the lock, the action button and the
            // centering are reset to the saved skin.
            lockObject.SetActive(false);
            currentButton.SetActive(false);
            buttonSelected.SetActive(true);
            currentButton = buttonSelected;
            centerOn.CenterOn(currentButtonSkin);
            ChangeSkin(SaveManager.Instance.Skin);
        }
    }

    public void Hide()
    {
        // Unsubscribing here and subscribing in EndShow keeps centering during the open and close
        // animations from changing the action buttons.
        centerOn.onCenter -= OnCenterOnChild;
        AnimateHide();
    }

    public void Back()
    {
        if (!ScreenManager.Instance.Animating)
        {
            if (popupOpen)
            {
                ButtonNo();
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
        centerOn.onCenter += OnCenterOnChild;
    }

    void EndHide()
    {
        gameObject.SetActive(false);
        ScreenManager.Instance.Animating = false;

        // ScreenLevelComplete.ButtonCustomize set stopSound when it opened this screen. It is
        // cleared only if that screen is still active.
        if (ScreenManager.Instance.screenLevelComplete.gameObject.activeSelf)
        {
            ScreenManager.Instance.screenLevelComplete.stopSound = false;
        }
    }

    public void ButtonBack()
    {
        if (!ScreenManager.Instance.Animating)
        {
            // Coming from the main menu shows the main menu again; otherwise this screen is only
            // hidden.
            if (fromMainMenu)
            {
                ScreenManager.Instance.Show(ScreenManager.Instance.screenMainMenu);
            }
            else
            {
                ScreenManager.Instance.Hide(this);
            }
        }
    }

    public void ButtonBuy()
    {
        if (!ScreenManager.Instance.Animating)
        {
            // Opens the confirmation popup only when money covers the price. For example, a price
            // of 500 with 450 coins shows the not-enough-coins popup instead.
            if (SaveManager.Instance.Money >= currentPlayerSkin.price)
            {
                ShowPopup();
            }
            else
            {
                PopupBankManager.Instance.ShowPopupNoEnoughCoins(currentPlayerSkin.price);
            }
        }
    }

    public void ButtonSelect()
    {
        // Saves the centered id, which is 999 for the random entry, and remembers its button for
        // the next reopen.
        SaveManager.Instance.Skin = indexCentered;
        currentButtonSkin = centeredObject.transform;
        currentButton.SetActive(false);
        buttonSelected.SetActive(true);
        currentButton = buttonSelected;
    }

    void OnCenterOnChild(GameObject centeredObject)
    {
        this.centeredObject = centeredObject;
        int skinIndex = 0;

        // The random button is recognised by its name "?" and mapped to id 999. Other buttons read
        // the id from their ButtonSkin.
        if (centeredObject.name == "?")
        {
            skinIndex = 999;
        }
        else
        {
            skinIndex = centeredObject.GetComponent<ButtonSkin>().playerSkin.id;
        }

        if (skinIndex != indexCentered)
        {
            indexCentered = skinIndex;
            ChangeSkin(indexCentered);

            // For a skin other than the saved one, picks select for unlocked skins, buy for priced
            // locked skins, and like or rate for achievement skins. The saved skin gets selected.
            if (skinIndex != SaveManager.Instance.Skin)
            {
                if (skinIndex != 999)
                {
                    // Indexes playerSkins with the skin id, so a skin's id and its list position
                    // are expected to match.
                    currentPlayerSkin = StageManager.Instance.playerSkins[indexCentered];
                }
                else
                {
                    currentPlayerSkin = randomSkin;
                }

                if (currentPlayerSkin.unlocked)
                {
                    if (currentButton != buttonSelect)
                    {
                        currentButton.SetActive(false);
                        currentButton = buttonSelect;
                    }

                    buttonSelect.SetActive(true);
                    lockObject.SetActive(false);
                }
                else
                {
                    if (!currentPlayerSkin.achievementSkin)
                    {
                        if (currentButton != buttonBuy)
                        {
                            currentButton.SetActive(false);
                            currentButton = buttonBuy;
                        }

                        buttonBuy.SetActive(true);
                        // Sets both the button label and the popup price label here, before
                        // ButtonBuy can open the popup.
                        labelPrice.text = currentPlayerSkin.price.ToString();
                        labelPricePopup.text = currentPlayerSkin.price.ToString();
                    }
                    else
                    {
                        currentButton.SetActive(false);

                        if (currentPlayerSkin.id == StoreManager.skinLike)
                        {
                            currentButton = buttonLike;
                            buttonLike.SetActive(true);
                        }
                        else if (currentPlayerSkin.id == StoreManager.skinRate)
                        {
                            currentButton = buttonRate;
                            buttonRate.SetActive(true);
                        }
                    }

                    lockObject.SetActive(true);
                }
            }
            else
            {
                if (currentButton != buttonSelected)
                {
                    currentButton.SetActive(false);
                    currentButton = buttonSelected;
                }

                buttonSelected.SetActive(true);
                lockObject.SetActive(false);
            }
        }
    }

    void ChangeSkin(int skinIndex)
    {

        // Localization keys are built from the id. For example, id 3 reads "SkinName3", and the
        // random entry reads "SkinName999" and "SkinDesc999".
        labelName.text = Localization.Get("SkinName" + skinIndex);

        if (skinIndex != 999)
        {
            // Locked skins that are not achievement skins show "???" instead of a description.
            if (StageManager.Instance.playerSkins[skinIndex].unlocked)
            {
                labelDescription.text = Localization.Get("SkinDesc" + skinIndex);
            }
            else if (StageManager.Instance.playerSkins[skinIndex].achievementSkin)
            {
                labelDescription.text = Localization.Get("SkinDescAchiev" + skinIndex);
            }
            else
            {
                labelDescription.text = "???";
            }
        }
        else
        {
            labelDescription.text = Localization.Get("SkinDesc" + skinIndex);
        }
    }

    void EndHidePopup()
    {
        ScreenManager.Instance.Animating = false;
        contentPopupStylist.gameObject.SetActive(false);
    }

    void EndOpenPopup()
    {
        ScreenManager.Instance.Animating = false;
    }

    public void ButtonNo()
    {
        if (!ScreenManager.Instance.Animating)
        {
            HidePopup();
        }
    }

    public void UnlockButtonSkin(int skinIndex)
    {
        // Skips when the grid has at most one child, such as before CreateScreen has spawned the
        // skin buttons.
        if (gridTransform.childCount > 1)
        {
            Transform buttonSkin = gridTransform.FindChild(skinIndex.ToString());
            buttonSkin.FindChild("Lock").gameObject.SetActive(false);

            foreach (UISprite spr in buttonSkin.GetComponentsInChildren<UISprite>(true))
            {
                spr.atlas = normalAtlas;
            }
        }
    }

    public void ButtonConfirmBuy()
    {
        if (!ScreenManager.Instance.Animating)
        {
            SoundManager.PlaySFX("money");

            //buy skin
            centeredObject.transform.FindChild("Lock").gameObject.SetActive(false);

            // Restores the normal atlas on the centered button's sprites, undoing the gray atlas
            // set in CreateScreen.
            foreach (UISprite spr in centeredObject.GetComponentsInChildren<UISprite>(true))
            {
                spr.atlas = normalAtlas;
            }

            labelDescription.text = Localization.Get("SkinDesc" + indexCentered);
            // The purchase counter and BuySkin run before ButtonSelect stores the skin as the
            // current one.
            SaveManager.Instance.PurchasedSkins++;
            SaveManager.Instance.BuySkin(indexCentered);
            HidePopup();
            lockObject.SetActive(false);
            ButtonSelect();
        }
    }

    public void ButtonShop()
    {
        if (!ScreenManager.Instance.Animating)
        {
            ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenShop);
        }
    }

    public void ButtonLike()
    {
        // The pressed button is disabled right away.
        UIButton.current.isEnabled = false;
        SaveManager.Instance.OpenFacebook();
    }

    public void ButtonRate()
    {
        UIButton.current.isEnabled = false;
        SaveManager.Instance.UnlockRateSkin();

        // ShowPopupRate is invoked on SaveManager after a 4 second delay.
        SaveManager.Instance.Invoke("ShowPopupRate", 4f);
    }

    public void EnableSelectButtonAndShowDesc(int skinIndex)
    {
        labelDescription.text = Localization.Get("SkinDesc" + skinIndex);
        // Reassigns currentButton without deactivating the old one; the rate and like buttons are
        // turned off explicitly instead.
        currentButton = buttonSelect;

        buttonRate.SetActive(false);
        buttonLike.SetActive(false);
        buttonSelect.SetActive(true);
        lockObject.SetActive(false);
    }

}
