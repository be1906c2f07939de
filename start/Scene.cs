// The scene: does the Unity editor's part. It creates the objects that the scripts expect, sets what
// the inspector would set, and turns the typed commands into taps, keys and swipes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static partial class Scene
{
	/// <summary>
	/// Type names of NGUI components, used by Fill in two ways: public fields declared by one of
	/// these types are skipped, so NGUI's own settings are left as they are, and a field whose type
	/// is one of them gets a new component of that type.
	/// </summary>
	static readonly HashSet<string> nguiSlots = new HashSet<string> {
		"UIWidget", "UISprite", "UILabel", "UIPanel", "UIButton", "UIGrid", "UICenterOnChild",
		"UIScrollView", "UIAtlas", "UIInput" };

	/// <summary>
	/// The top object of the whole build, set by Build; FillAll walks everything under it.
	/// </summary>
	static GameObject root;

	// --- building helpers -------------------------------------------------------------------

	static GameObject Obj(string name, Transform parent)
	{
		// With a null parent the object stays at the top level, which makes it one of the roots
		// that InOrder starts from.
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	static T Add<T>(string name, Transform parent) where T : Component
	{
		// Each component gets a fresh child object of its own, named after the component's role,
		// so names are what tap and Look find.
		return Obj(name, parent).AddComponent<T>();
	}

	static UILabel Label(string name, Transform parent)
	{
		return Add<UILabel>(name, parent);
	}

	/// <summary>A button named after the handler that it calls on the target.</summary>
	static UIButton Button(string handler, Transform parent, MonoBehaviour target)
	{
		// The object takes the handler's name, so a tap command names a button by the method it
		// calls; several screens hold buttons of one name, and FindActive picks among them by
		// hierarchy order.
		UIButton button = Add<UIButton>(handler, parent);
		// The delegate names the handler method on the target, so a click calls that method on
		// that script.
		button.onClick.Add(new EventDelegate(target, handler));
		return button;
	}

	static void Buttons(MonoBehaviour target, Transform parent, params string[] handlers)
	{
		// Buttons become children in the order given, which is also the order a "tap NAME N" count
		// follows among siblings of one name.
		foreach (string handler in handlers) Button(handler, parent, target);
	}

	/// <summary>
	/// As the inspector fills every slot: each public field of an engine or NGUI type that is left
	/// unset gets a child object of its own, named after the field, holding that component; an
	/// unset curve gets a linear one.
	/// </summary>
	static void Fill(Component c)
	{
		// Public instance fields include inherited ones; skipping those declared by engine or NGUI
		// types leaves only the game scripts' own slots.
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.DeclaringType.Namespace == "UnityEngine" || nguiSlots.Contains(f.DeclaringType.Name)) continue;
			// Value-type fields such as int, float or Color come back boxed and are never null, so
			// the next check always leaves them alone.
			object value = f.GetValue(c);
			// Casting to UnityEngine.Object makes the check go through that type's own equality
			// operator instead of a plain reference test; any other non-null value, such as an
			// array or a list, counts as already set.
			if (value is UnityEngine.Object ? (UnityEngine.Object)value != null : value != null) continue;
			Type t = f.FieldType;
			// A field of any other type, for example one of the game's own scripts, an array or a
			// list, stays null here.
			if (t == typeof(AnimationCurve)) f.SetValue(c, AnimationCurve.Linear(0f, 0f, 1f, 1f));
			else if (t == typeof(GameObject)) f.SetValue(c, Obj(f.Name, c.transform));
			else if (t == typeof(Transform)) f.SetValue(c, Obj(f.Name, c.transform).transform);
			else if (typeof(Component).IsAssignableFrom(t) && (t.Namespace == "UnityEngine" || nguiSlots.Contains(t.Name)))
				f.SetValue(c, Obj(f.Name, c.transform).AddComponent(t));
		}
	}

	/// <summary>Fills every component under the object, new children included.</summary>
	static void FillAll(GameObject go)
	{
		// The component array is taken once, before filling starts; passing true includes inactive
		// objects, so the prefabs under the inactive holder and the hidden popups are filled too.
		foreach (MonoBehaviour m in go.GetComponentsInChildren<MonoBehaviour>(true)) Fill(m);
	}


	// --- the scene ----------------------------------------------------------------------------

	/// <summary>Builds the scene in a fresh engine and starts it (Awake, OnEnable).</summary>
	public static void Build(string saveFolder, SystemLanguage language, bool testMode)
	{
		// Reset comes first, so every object created below belongs to the fresh engine.
		Engine.Reset();
		Directory.CreateDirectory(saveFolder);
		// The folder is created before its full path is taken, so a relative --save folder
		// resolves against the current directory at build time.
		Application.persistentDataPath = Path.GetFullPath(saveFolder);
		Application.systemLanguage = language;
		// Reachability is set to a connection up front, so code that checks it sees the game as
		// online.
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		// The root has no parent, so InOrder begins here.
		root = Obj("Scene", null);
		// Prefabs live under an inactive holder: their scripts never run, their copies do.
		Transform prefabs = Obj("Prefabs", root.transform).transform;
		prefabs.gameObject.SetActive(false);

		// Managers, one object each.
		GoogleAnalyticsV3 analytics = Add<GoogleAnalyticsV3>("GoogleAnalytics", root.transform);
		// SaveManager and StageManager both get the one analytics object created just above.
		SaveManager save = Add<SaveManager>("SaveManager", root.transform);
		save.googleAnalytics = analytics;
		// Eight chapters of three stages each, matching the eight chapter buttons and three stage
		// buttons built further down.
		save.qtyStageInChapters = new int[] { 3, 3, 3, 3, 3, 3, 3, 3 };
		GameManager game = Add<GameManager>("GameManager", root.transform);
		game.testMode = testMode;
		Add<InputManager>("InputManager", root.transform);
		StageManager stages = Add<StageManager>("StageManager", root.transform);
		stages.googleAnalytics = analytics;
		stages.normalBackgroundColor = new Color(0.2f, 0.6f, 0.8f);
		stages.halloweenBackgroundColor = new Color(0.3f, 0.1f, 0.3f);
		stages.floorColor = Color.white;
		StoreManager store = Add<StoreManager>("StoreManager", root.transform);
		store.googleAnalytics = analytics;
		Add<ServerManager>("ServerManager", root.transform);
		Add<AdsManager>("AdsManager", root.transform);
		Add<FileReader>("FileReader", root.transform);
		Add<InternetChecker>("InternetChecker", root.transform);
		Add<GeneralSharing>("GeneralSharing", root.transform);
		AudioFiles audio = Add<AudioFiles>("AudioFiles", root.transform);
		audio.musicMenuLoop = new AudioClip { name = "MusicMenuLoop" };
		audio.musicGameplayLoop = new AudioClip { name = "MusicGameplayLoop" };
		PrefabManager prefabManager = Add<PrefabManager>("PrefabManager", root.transform);
		WorkshopManager workshopManager = Add<WorkshopManager>("WorkshopManager", root.transform);
		ScreenManager screens = Add<ScreenManager>("ScreenManager", root.transform);

		// The board that stages are played on.
		screens.gameScreenGameObj = Obj("GameScreen", root.transform);
		// The stage parent sits under the game screen object, so showing or hiding that screen
		// shows or hides the board with it.
		stages.stageParent = Obj("StageParent", screens.gameScreenGameObj.transform).transform;
		// The position holder is a child of the stage parent.
		stages.stageParentPosition = Obj("StageParentPosition", stages.stageParent).transform;
		stages.spriteBackground = Add<UISprite>("spriteBackground", screens.gameScreenGameObj.transform);

		// The tiles and players that PrefabManager pools.
		prefabManager.player = PlayerPrefab("Player", prefabs);
		// Both player prefabs get the same parts from PlayerPrefab; only their names differ.
		prefabManager.playerInverted = PlayerPrefab("PlayerInverted", prefabs);
		prefabManager.floor = Tile<ThemeSelector>("Floor", prefabs).transform;
		prefabManager.block = Tile<ThemeSelector>("Block", prefabs).transform;
		SteppedFloor stepped = Tile<SteppedFloor>("SteppedFloor", prefabs);
		// The cached transform is set by hand, because Fill only handles engine and NGUI slot
		// types and would leave it alone.
		stepped.cachedTransform = stepped.transform;
		prefabManager.steppedFloor = stepped.transform;
		// The portal is a themed tile with a Portal script added on the same object, so both share
		// one transform.
		Portal portal = Tile<ThemeSelector>("Portal", prefabs).gameObject.AddComponent<Portal>();
		portal.cachedTransform = portal.transform;
		prefabManager.portal = portal.transform;
		prefabManager.dirDown = Tile<ThemeSelector>("DirDown", prefabs).transform;
		prefabManager.dirLeft = Tile<ThemeSelector>("DirLeft", prefabs).transform;
		prefabManager.dirUp = Tile<ThemeSelector>("DirUp", prefabs).transform;
		prefabManager.dirRight = Tile<ThemeSelector>("DirRight", prefabs).transform;
		prefabManager.axisBarrier = Tile<ThemeSelector>("AxisBarrier", prefabs).transform;

		// The 39 player skins, ids 0-38: skin 0 is free, 31-37 are achievement rewards.
		stages.playerSkins = new List<PlayerSkin>();
		// One prefab per skin id, 0 to 38, all under the inactive prefab holder.
		for (int i = 0; i < 39; i++)
		{
			PlayerSkin skin = Add<PlayerSkin>("Player Skin - " + i, prefabs);
			skin.id = i;
			// Achievement skins cost nothing: unlocking one goes through SaveManager.BuySkin too.
			skin.achievementSkin = i >= StoreManager.skinRate && i <= StoreManager.skinAbout;
			// Worked prices: skin 0 costs 0, skin 1 costs 100 + 50 × 1 = 150, skin 30 costs 1600
			// and skin 38 costs 2000; an achievement skin costs 0.
			skin.price = i == 0 || skin.achievementSkin ? 0 : 100 + 50 * i;
			stages.playerSkins.Add(skin);
		}

		// Overlays first, so that a tap finds the topmost of two buttons of one name.
		BuildPopups(root.transform);
		// The shop comes right after the popups, so its ButtonBack comes before every other
		// screen's ButtonBack in hierarchy order.
		ScreenShop shop = Add<ScreenShop>("ScreenShop", root.transform);
		screens.screenShop = shop;
		shop.content = Obj("content", shop.transform).transform;
		Buttons(shop, shop.content, "ButtonBack", "ButtonBuyCoins0", "ButtonBuyCoins1", "ButtonBuyCoins2", "ButtonBuyCoins3", "ButtonRestore");
		shop.buttonWatchVideo = Button("ButtonWatchVideo", shop.content, shop);
		// Both label arrays get one entry per coin pack, named labelPrice0, labelQty0 and so on,
		// so index i of each array pairs with ButtonBuyCoins i.
		shop.labelsPrices = new UILabel[StoreManager.qtyCoins.Length];
		shop.labelsQtys = new UILabel[StoreManager.qtyCoins.Length];
		for (int i = 0; i < StoreManager.qtyCoins.Length; i++)
		{
			shop.labelsPrices[i] = Label("labelPrice" + i, shop.content);
			shop.labelsQtys[i] = Label("labelQty" + i, shop.content);
		}

		screens.screenCustomize = BuildCustomize(root.transform, prefabs);
		screens.screenAbout = Add<ScreenAbout>("ScreenAbout", root.transform);
		screens.screenAbout.content = Obj("content", screens.screenAbout.transform).transform;
		Buttons(screens.screenAbout, screens.screenAbout.content, "ButtonBack", "ButtonMusic", "ButtonSound1", "ButtonSound2");
		screens.screenLevelComplete = BuildLevelComplete(root.transform);
		screens.screenIngame = BuildIngame(root.transform, screens, stages, analytics);
		// The current-index label hangs under the in-game screen, so Look lists it while that
		// screen is shown.
		game.labelCurrentIndex = Label("labelCurrentIndex", screens.screenIngame.transform);
		screens.screenWorkshop = BuildWorkshop(root.transform, prefabs, workshopManager);
		screens.screenStageSelect = BuildStageSelect(root.transform);
		screens.screenChapterSelect = BuildChapterSelect(root.transform);
		ScreenMainMenu menu = Add<ScreenMainMenu>("ScreenMainMenu", root.transform);
		menu.content = Obj("content", menu.transform).transform;
		Buttons(menu, menu.content, "ButtonPlay", "ButtonWorkshop", "ButtonCustomize", "ButtonAbout", "ButtonMusic", "ButtonSound");
		// The main menu starts hidden and shows only once something activates it.
		menu.gameObject.SetActive(false);
		screens.screenMainMenu = menu;
		screens.widgetLoading = Add<UISprite>("Loading", root.transform);

		// The screenshot that sharing lays out.
		ScreenshotContent shot = Add<ScreenshotContent>("ScreenshotContent", root.transform);
		screens.screenshotContent = shot;
		// The screenshot keeps its own stage parent, apart from the game screen's board.
		shot.stageParent = Obj("stageParent", shot.transform).transform;
		shot.stageParentPosition = Obj("stageParentPosition", shot.stageParent).transform;
		stages.spriteBackgroundScreenshot = Add<UISprite>("spriteBackgroundScreenshot", shot.transform);
		// The screenshot layout stays hidden; its own object is switched off, not only a content
		// child.
		shot.gameObject.SetActive(false);

		// This needs the chapter buttons, so it comes after BuildChapterSelect has filled
		// buttonsChapter.
		if (testMode)
		{
			// The developer's scene starts in game with the first chapter as the current one.
			screens.screenChapterSelect.currentButton = screens.screenChapterSelect.buttonsChapter[0];
		}

		// Filling comes after every explicit assignment, and Fill sets only fields that are still
		// null, so nothing set above is overwritten.
		FillAll(root);
		// Begin comes last, so Awake and OnEnable run only once every slot is filled.
		Engine.Begin();
	}

	static Transform PlayerPrefab(string name, Transform parent)
	{
		Player player = Add<Player>(name, parent);
		player.cachedTransform = player.transform;
		// The panel holds a hidden child named Sprites Question Mark, which the player's scripts
		// can switch on.
		player.panel = Obj("panel", player.transform).transform;
		Obj("Sprites Question Mark", player.panel).SetActive(false);
		// The box collider sits on a separate child named collider, not on the player object
		// itself.
		player.collider = Obj("collider", player.transform).AddComponent<BoxCollider>();
		return player.transform;
	}

	static T Tile<T>(string name, Transform parent) where T : Component
	{
		T tile = Add<T>(name, parent);
		// Every tile gets a sprite child, whether or not it has a ThemeSelector.
		UISprite sprite = Add<UISprite>("sprite", tile.transform);
		ThemeSelector theme = tile.GetComponent<ThemeSelector>();
		// Sprite names follow the prefab name: the Block tile gets Block and BlockHalloween; a
		// tile without a ThemeSelector keeps its plain sprite.
		if (theme != null) { theme.sprite = sprite; theme.normalSprite = name; theme.halloweenSprite = name + "Halloween"; }
		return tile;
	}

	static void BuildPopups(Transform parent)
	{
		PopupDalrimex dalrimex = Add<PopupDalrimex>("PopupDalrimex", parent);
		// Each popup's script object stays active while its content child is hidden, so the script
		// runs and Shown judges the popup by its content.
		dalrimex.content = Obj("content", dalrimex.transform).transform;
		dalrimex.labelMessage = Label("labelMessage", dalrimex.content);
		dalrimex.buttonsYesNo = Obj("buttonsYesNo", dalrimex.content);
		Buttons(dalrimex, dalrimex.buttonsYesNo.transform, "ButtonYes", "ButtonNo");
		dalrimex.buttonOk = Obj("buttonOk", dalrimex.content);
		Buttons(dalrimex, dalrimex.buttonOk.transform, "ButtonOk");
		dalrimex.buttonsRate = Obj("buttonsRate", dalrimex.content);
		// The rate group holds a second ButtonYes after the one in buttonsYesNo; with both groups
		// active, "tap ButtonYes" reaches the yes/no one and "tap ButtonYes 2" the rate one.
		Buttons(dalrimex, dalrimex.buttonsRate.transform, "ButtonYes", "ButtonOk");
		dalrimex.popup = Obj("popup", dalrimex.content).transform;
		dalrimex.npc = Obj("npc", dalrimex.content).transform;
		dalrimex.spriteBackgroundMask = Add<UISprite>("spriteBackgroundMask", dalrimex.content);
		// Hiding the content hides every button and label under it, so neither tap nor Look finds
		// them until the popup opens.
		dalrimex.content.gameObject.SetActive(false);

		PopupBankManager bank = Add<PopupBankManager>("PopupBankManager", parent);
		bank.content = Obj("content", bank.transform).transform;
		bank.labelMessage = Label("labelMessage", bank.content);
		bank.buttonsBuy = Obj("buttonsBuy", bank.content);
		Buttons(bank, bank.buttonsBuy.transform, "ButtonBuy", "ButtonNo");
		bank.buttonOk = Obj("buttonOk", bank.content);
		Buttons(bank, bank.buttonOk.transform, "ButtonOk");
		bank.popup = Obj("popup", bank.content).transform;
		bank.npc = Obj("npc", bank.content).transform;
		bank.spriteBackgroundMask = Add<UISprite>("spriteBackgroundMask", bank.content);
		// The bank popup is built the same way, with ButtonBuy in place of ButtonYes.
		bank.content.gameObject.SetActive(false);

		ScreenPopup popup = Add<ScreenPopup>("ScreenPopup", parent);
		popup.content = Obj("content", popup.transform).transform;
		popup.labelMessage = Label("labelMessage", popup.content);
		popup.content.gameObject.SetActive(false);
		// The notification is a sibling of the content, not a child, so it can show while the
		// message content is hidden.
		popup.notification = Obj("notification", popup.transform).transform;
		popup.labelNotification = Label("labelNotification", popup.notification);
		popup.notification.gameObject.SetActive(false);
	}

	static ScreenCustomize BuildCustomize(Transform parent, Transform prefabs)
	{
		ScreenCustomize customize = Add<ScreenCustomize>("ScreenCustomize", parent);
		Transform content = customize.content = Obj("content", customize.transform).transform;
		Transform scroll = Obj("ScrollView", content).transform;
		// The scroll view object carries both a panel and a scroll view component, with the grid
		// as its child.
		scroll.gameObject.AddComponent<UIPanel>();
		scroll.gameObject.AddComponent<UIScrollView>();
		customize.grid = Add<UIGrid>("Grid", scroll);
		// Skin buttons are laid out 200 units apart in the grid.
		customize.grid.cellWidth = 200f;
		customize.gridTransform = customize.grid.transform;
		customize.centerOn = customize.grid.gameObject.AddComponent<UICenterOnChild>();
		customize.scaleOnCenter = customize.grid.gameObject.AddComponent<UIScaleOnCenter>();
		// The scale-on-center effect stays switched off; its modifier is still set below.
		customize.scaleOnCenter.enabled = false;
		// Every skin button stays active, as a drag would bring any of them in view to be tapped.
		customize.scaleOnCenter.modifierVal = -100f;
		// The random-skin button is the grid's first child and is named "?", so it is tapped with
		// "tap ?".
		customize.buttonRandom = Add<UIButton>("?", customize.gridTransform).transform;
		customize.buttonRandom.gameObject.AddComponent<UICenterOnClick>();

		// The skin button that the grid pools: a lock child, centred on a tap.
		ButtonSkin buttonSkin = Add<ButtonSkin>("ButtonSkin", prefabs);
		buttonSkin.gameObject.AddComponent<UIButton>();
		buttonSkin.gameObject.AddComponent<UICenterOnClick>();
		// Each pooled skin button carries a hidden Lock child, which the customize screen can
		// switch on per skin.
		Obj("Lock", buttonSkin.transform).SetActive(false);
		customize.buttonSkin = buttonSkin.transform;
		customize.randomSkin = Add<PlayerSkin>("Player Skin - Random", prefabs);
		// Id 999 lies outside the 0 to 38 range of real skins and marks the random choice; it
		// starts unlocked.
		customize.randomSkin.id = 999;
		customize.randomSkin.unlocked = true;

		customize.buttonSelect = Button("ButtonSelect", content, customize).gameObject;
		customize.buttonBuy = Button("ButtonBuy", content, customize).gameObject;
		customize.labelPrice = Label("labelPrice", customize.buttonBuy.transform);
		customize.buttonLike = Button("ButtonLike", content, customize).gameObject;
		customize.buttonRate = Button("ButtonRate", content, customize).gameObject;
		customize.buttonSelected = Obj("buttonSelected", content);
		// Fixed texts on these labels let Look print them, since Look skips labels with empty
		// text.
		Label("labelSelected", customize.buttonSelected.transform).text = "Selected";
		UILabel labelLock = Label("labelLock", content);
		labelLock.text = "Locked";
		customize.lockObject = labelLock.gameObject;
		// All six controls start hidden, so only the screen's own logic decides which of them show
		// for the centred skin.
		foreach (GameObject b in new[] { customize.buttonSelect, customize.buttonBuy, customize.buttonLike, customize.buttonRate, customize.buttonSelected, customize.lockObject }) b.SetActive(false);
		// Shop and Back stay visible whatever skin is centred.
		Buttons(customize, content, "ButtonShop", "ButtonBack");
		customize.contentPopupStylist = Obj("contentPopupStylist", customize.transform).transform;
		customize.spriteBackgroundMask = Add<UISprite>("spriteBackgroundMask", customize.contentPopupStylist);
		customize.popup = Obj("popup", customize.contentPopupStylist).transform;
		customize.labelMessage = Label("labelMessage", customize.popup);
		customize.labelPricePopup = Label("labelPricePopup", customize.popup);
		Buttons(customize, customize.popup, "ButtonConfirmBuy", "ButtonNo");
		// The stylist confirm popup starts hidden, so its ButtonNo is not found by a tap until it
		// opens.
		customize.contentPopupStylist.gameObject.SetActive(false);
		return customize;
	}

	static ScreenLevelComplete BuildLevelComplete(Transform parent)
	{
		ScreenLevelComplete complete = Add<ScreenLevelComplete>("ScreenLevelComplete", parent);
		Transform content = complete.content = Obj("content", complete.transform).transform;
		// These five buttons always show while the level-complete content is active.
		Buttons(complete, content, "ButtonNext", "ButtonRestart", "ButtonMenu", "ButtonCustomize", "ButtonShare");
		complete.earnedCoins = Obj("earnedCoins", content).transform;
		complete.labelEarnedCoins = Label("labelEarnedCoins", complete.earnedCoins);
		complete.skin = Obj("skin", content).transform;
		complete.shareMessage = Obj("shareMessage", content).transform;
		complete.likes = Obj("likes", content).transform;
		complete.labelLikes = Label("labelLikes", complete.likes);
		// Likes and dislikes are two labels under one likes object, alongside the vote buttons and
		// the voted mark.
		complete.labelDislikes = Label("labelDislikes", complete.likes);
		complete.buttonsVote = Obj("buttonsVote", complete.likes);
		Buttons(complete, complete.buttonsVote.transform, "ButtonLike", "ButtonDislike");
		complete.voted = Obj("voted", complete.likes);
		complete.labelVoted = Label("labelVoted", complete.voted.transform);
		return complete;
	}

	static ScreenIngame BuildIngame(Transform parent, ScreenManager screens, StageManager stages, GoogleAnalyticsV3 analytics)
	{
		ScreenIngame ingame = Add<ScreenIngame>("ScreenIngame", parent);
		ingame.googleAnalytics = analytics;
		ingame.colorBackgroundLikesNormal = new Color(0.2f, 0.6f, 0.8f);
		ingame.colorBackgroundLikesHalloween = new Color(0.4f, 0.2f, 0.5f);
		ingame.colorShadowNormal = new Color(0f, 0f, 0f, 0.5f);
		ingame.colorShadowHalloween = new Color(0.2f, 0f, 0.2f, 0.5f);
		ingame.colorDialogNormal = Color.white;
		ingame.colorDialogHalloween = new Color(1f, 0.6f, 0.2f);
		ingame.colorLabelHelpHalloween = Color.white;

		// The top menu holds Back, Restart, Solution and Dev, along with the stage and code
		// labels.
		Transform top = ingame.topMenu = Obj("topMenu", ingame.transform).transform;
		ingame.buttonBack = Button("ButtonBack", top, ingame);
		ingame.buttonRestart = Button("ButtonRestart", top, ingame);
		Buttons(ingame, top, "ButtonSolution", "ButtonDev");
		ingame.labelStage = Label("labelStage", top);
		ingame.labelsCode = Obj("labelsCode", top);
		ingame.labelCode = Label("labelCode", ingame.labelsCode.transform);
		ingame.solutionsTopMenu = Obj("solutionsTopMenu", ingame.transform).transform;
		ingame.labelQtySolution = Label("labelQtySolution", ingame.solutionsTopMenu);

		ingame.popupAskSolutionObjects = Obj("popupAskSolutionObjects", ingame.transform).transform;
		ingame.spriteBackgroundMask = Add<UISprite>("spriteBackgroundMask", ingame.popupAskSolutionObjects);
		ingame.popupAskSolution = Obj("popupAskSolution", ingame.popupAskSolutionObjects).transform;
		// The text is taken from Localization once, at build time, before any script has started.
		Label("labelAskSolution", ingame.popupAskSolution).text = Localization.Get("AskSolution");
		Buttons(ingame, ingame.popupAskSolution, "ButtonYesSolution", "ButtonNoThanks");
		// The ask-solution popup starts hidden, its mask and both buttons with it.
		ingame.popupAskSolutionObjects.gameObject.SetActive(false);

		ingame.popupBuySolution = Obj("popupBuySolution", ingame.transform).transform;
		ingame.spriteBackgroundMask2 = Add<UISprite>("spriteBackgroundMask2", ingame.popupBuySolution);
		Label("labelBuySolutions", ingame.popupBuySolution).text = Localization.Get("BuySolutions");
		Buttons(ingame, ingame.popupBuySolution, "ButtonBackBuySolution");
		// Both label arrays get one entry per solution pack, in pack order, though every pack's
		// labels share the names labelPrice and labelQty.
		ingame.labelsPrices = new UILabel[StoreManager.qtySolutions.Length];
		ingame.labelsQtys = new UILabel[StoreManager.qtySolutions.Length];
		for (int i = 0; i < StoreManager.qtySolutions.Length; i++)
		{
			// The pack number is the name's character 11, as ButtonBuySolution reads it.
			Transform pack = Obj("BuySolution" + i, ingame.popupBuySolution).transform;
			// Each pack has its own ButtonBuySolution, so "tap ButtonBuySolution 3" reaches the
			// third pack, BuySolution2, whose name's character 11 is "2".
			Buttons(ingame, pack, "ButtonBuySolution");
			ingame.labelsPrices[i] = Label("labelPrice", pack);
			ingame.labelsQtys[i] = Label("labelQty", pack);
		}
		ingame.popupBuySolution.gameObject.SetActive(false);

		ingame.npc = Obj("npc", ingame.transform).transform;
		ingame.normalEinstein = Obj("normalEinstein", ingame.npc);
		// Both character objects start active; the in-game screen picks between them by theme.
		ingame.halloweenEinstein = Obj("halloweenEinstein", ingame.npc);
		ingame.popupNeedHelp = Obj("popupNeedHelp", ingame.npc).transform;
		ingame.lblNeedHelp = Label("lblNeedHelp", ingame.popupNeedHelp);
		ingame.lblNeedHelp.text = Localization.Get("NeedHelp");
		ingame.spriteDialog = Add<UISprite>("spriteDialog", ingame.popupNeedHelp);
		ingame.spriteDialogBack = Add<UISprite>("spriteDialogBack", ingame.popupNeedHelp);
		UIButton help = Button("ButtonHelp", ingame.popupNeedHelp, ingame);
		// The help button's collider is kept in colliderHelpButton, so the screen can switch
		// whether the button takes taps.
		ingame.colliderHelpButton = help.gameObject.AddComponent<BoxCollider>();
		Buttons(ingame, ingame.popupNeedHelp, "ButtonNoThanks");
		// The help popup, the hint arrow and the wrong-move mark all start hidden; Look reports
		// the arrow and the mark only while they are active.
		ingame.popupNeedHelp.gameObject.SetActive(false);
		ingame.arrow = Obj("arrow", ingame.transform).transform;
		ingame.arrow.gameObject.SetActive(false);
		ingame.wrong = Obj("wrong", ingame.transform).transform;
		ingame.wrong.gameObject.SetActive(false);

		// The developer's panel: a stage number, next, previous, the Halloween theme.
		ingame.devContent = Obj("devContent", ingame.transform);
		UIInput select = Add<UIInput>("InputSelectStage", ingame.devContent.transform);
		// Submitting the stage-number input calls StageManager's handler, as in "input
		// InputSelectStage 5".
		select.onSubmit.Add(new EventDelegate(stages, "InputSelectStage"));
		// Next and Previous here call ScreenManager's handlers, not the in-game screen's.
		Buttons(screens, ingame.devContent.transform, "ButtonNext", "ButtonPrevious");
		Buttons(ingame, ingame.devContent.transform, "ButtonHalloween");
		screens.labelStageId = Label("labelStageId", ingame.devContent.transform);
		// The developer's panel is hidden, so its controls stay out of reach until something
		// activates devContent.
		ingame.devContent.SetActive(false);
		return ingame;
	}

	static ScreenWorkshop BuildWorkshop(Transform parent, Transform prefabs, WorkshopManager manager)
	{
		ScreenWorkshop workshop = Add<ScreenWorkshop>("ScreenWorkshop", parent);
		Transform content = workshop.content = Obj("content", workshop.transform).transform;
		workshop.uibuttonBack = Button("ButtonBack", content, workshop);
		workshop.uibuttonBack.defaultColor = new Color(0.3f, 0.3f, 0.3f);
		workshop.uibuttonBack.pressed = new Color(0.2f, 0.2f, 0.2f);
		workshop.spriteTitle = Add<UISprite>("spriteTitle", content);
		// The workshop title sprites get fixed colours here instead of a theme.
		workshop.spriteTitle.color = new Color(0.9f, 0.5f, 0.1f);
		workshop.spriteTitleHeight = Add<UISprite>("spriteTitleHeight", content);
		workshop.spriteTitleHeight.color = new Color(0.7f, 0.3f, 0.1f);

		workshop.panelEditor = Obj("panelEditor", content);
		Transform editor = workshop.panelEditor.transform;
		// Eleven picker buttons all named ButtonSelectFloor, in this order, so the count picks the
		// code: "tap ButtonSelectFloor 4" picks B and "tap ButtonSelectFloor 1" picks E.
		foreach (string code in new[] { "E", "PN", "PI", "B", "P", "DU", "DD", "DL", "DR", "BH", "BV" })
		{
			UIButton pick = Button("ButtonSelectFloor", editor, workshop);
			pick.gameObject.AddComponent<ButtonSelectFloor>().floorString = code;
			// Each picker shows its code as a label named floor, which Look prints as "floor: B".
			Label("floor", pick.transform).text = code;
		}
		Buttons(workshop, editor, "ButtonWidthPlus", "ButtonWidthMinus", "ButtonHeightPlus", "ButtonHeightMinus",
			"ButtonClear", "ButtonTest", "ButtonMyLevels", "ButtonTop10", "ButtonRandom");
		workshop.inputSearch = Add<UIInput>("InputSearch", editor);
		// Submitting the search input calls the workshop's InputSearch handler with the text set
		// by the input command.
		workshop.inputSearch.onSubmit.Add(new EventDelegate(workshop, "InputSearch"));
		manager.stageParent = Obj("WorkshopStageParent", editor).transform;
		// The workshop board gets its own stage parent under the editor panel, apart from the game
		// screen's board.
		manager.stageParentPosition = Obj("WorkshopStageParentPosition", manager.stageParent).transform;

		// The board's cell, pooled by WorkshopManager.
		ButtonFloorWorkshop cell = Add<ButtonFloorWorkshop>("ButtonFloorWorkshop", prefabs);
		cell.cachedTransform = cell.transform;
		// Every pooled cell calls the same workshop handler and shares one name, so "tap
		// ButtonFloorWorkshop N" counts the cells in hierarchy order.
		cell.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(workshop, "ButtonFloorWorkshop"));
		manager.buttonFloorWorkshop = cell.transform;

		workshop.panelTest = Obj("panelTest", content);
		Buttons(workshop, workshop.panelTest.transform, "ButtonRestartTest");
		workshop.panelMyLevels = Obj("panelMyLevels", content);
		workshop.gridMyLevels = Add<UIGrid>("gridMyLevels", workshop.panelMyLevels.transform);
		workshop.panelTop10 = Obj("panelTop10", content);
		workshop.gridTop10 = Add<UIGrid>("gridTop10", workshop.panelTop10.transform);

		// The list entries' prefabs.
		ButtonMyLevel myLevel = Add<ButtonMyLevel>("ButtonPlayMyLevel", prefabs);
		// Tapping the entry itself plays the level; its Delete and Share children are separate
		// buttons on the same workshop script.
		myLevel.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(workshop, "ButtonPlayMyLevel"));
		Buttons(workshop, myLevel.transform, "ButtonDeleteMyLevel", "ButtonShareMyLevel");
		Label("LabelLikes", myLevel.transform);
		Label("LabelDislikes", myLevel.transform);
		workshop.buttonMyLevelPrefab = myLevel.transform;
		ButtonStageTop10 top10 = Add<ButtonStageTop10>("ButtonPlayTop10", prefabs);
		top10.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(workshop, "ButtonPlayTop10"));
		// The "new" mark and the crown as labels, so that look shows them.
		UILabel labelNew = Label("labelNew", top10.transform), labelCrown = Label("labelCrown", top10.transform);
		labelNew.text = "new";
		labelCrown.text = "crown";
		// The new mark and the crown are labels with text, so Look shows them only while the
		// top-10 entry turns them on.
		top10.newObject = labelNew.gameObject;
		top10.crown = labelCrown.gameObject;
		workshop.buttonStageTop10Prefab = top10.transform;
		return workshop;
	}

	static ScreenStageSelect BuildStageSelect(Transform parent)
	{
		ScreenStageSelect select = Add<ScreenStageSelect>("ScreenStageSelect", parent);
		select.content = Obj("content", select.transform).transform;
		Buttons(select, select.content, "ButtonBack");
		// Three stage buttons, one per stage of a chapter, all named ButtonStage and told apart by
		// their count.
		select.buttonsStage = new ButtonStage[3];
		for (int i = 0; i < select.buttonsStage.Length; i++)
		{
			UIButton button = Button("ButtonStage", select.content, select);
			// Each button object also carries a ButtonStage component that refers back to its
			// UIButton.
			select.buttonsStage[i] = button.gameObject.AddComponent<ButtonStage>();
			select.buttonsStage[i].button = button;
		}
		return select;
	}

	/// <summary>
	/// One colour per chapter, in chapter order.
	/// </summary>
	static readonly Color[] chapterColors = {
		new Color(0.95f, 0.45f, 0.35f), new Color(0.3f, 0.7f, 0.9f), new Color(0.55f, 0.8f, 0.35f), new Color(0.95f, 0.75f, 0.25f),
		new Color(0.65f, 0.45f, 0.85f), new Color(0.3f, 0.8f, 0.7f), new Color(0.9f, 0.5f, 0.75f), new Color(0.5f, 0.55f, 0.6f) };

	static Color Shade(Color c, float f)
	{
		// The three-argument constructor leaves alpha at 1; Shade of (0.95, 0.45, 0.35) by 0.8
		// gives (0.76, 0.36, 0.28).
		return new Color(c.r * f, c.g * f, c.b * f);
	}

	static ScreenChapterSelect BuildChapterSelect(Transform parent)
	{
		ScreenChapterSelect chapters = Add<ScreenChapterSelect>("ScreenChapterSelect", parent);
		Transform content = chapters.content = Obj("content", chapters.transform).transform;
		chapters.originalColorBackground = new Color(0.2f, 0.6f, 0.8f);
		Buttons(chapters, content, "ButtonShop", "ButtonBack", "ButtonWatchVideo");
		chapters.gridTransform = Obj("Grid", content).transform;
		chapters.centerOnChild = chapters.gridTransform.gameObject.AddComponent<UICenterOnChild>();
		// Eight chapter buttons, all named ButtonChapter, each knowing its index.
		chapters.buttonsChapter = new ButtonChapter[8];
		for (int i = 0; i < 8; i++)
		{
			UIButton button = Button("ButtonChapter", chapters.gridTransform, chapters);
			// Chapters are spaced 600 units apart along the grid: chapter 3 sits at x = 1800.
			button.transform.localPosition = new Vector3(i * 600f, 0f, 0f);
			ButtonChapter chapter = chapters.buttonsChapter[i] = button.gameObject.AddComponent<ButtonChapter>();
			chapter.chapterIndex = i;
			chapter.spriteButton = Add<UISprite>("spriteButton", chapter.transform);
			chapter.spriteButton.color = chapterColors[i];
			chapter.spriteRibbon = Add<UISprite>("spriteRibbon", chapter.transform);
			// The ribbon and colorHeight both use the colour at 0.8; colorHeightDark uses it at
			// 0.6.
			chapter.spriteRibbon.color = Shade(chapterColors[i], 0.8f);
			// The price shows while locked, the completed stages once unlocked.
			chapter.priceInfo = Obj("priceInfo", chapter.transform);
			chapter.labelPrice = Label("labelPrice", chapter.priceInfo.transform);
			chapter.stagesInfo = Obj("stagesInfo", chapter.transform);
			chapter.labelStages = Label("labelStages", chapter.stagesInfo.transform);
			chapter.colorHeight = Shade(chapterColors[i], 0.8f);
			chapter.colorHeightDark = Shade(chapterColors[i], 0.6f);
		}
		Transform workshopItem = Obj("Workshop", chapters.gridTransform).transform;
		// The workshop entry is the ninth grid item, at x = 8 × 600 = 4800, right after the last
		// chapter.
		workshopItem.localPosition = new Vector3(8 * 600f, 0f, 0f);
		Buttons(chapters, workshopItem, "ButtonWorkshop");
		return chapters;
	}

	// --- commands ---------------------------------------------------------------------------

	/// <summary>Runs one typed command; returns what it answers (look, errors), or null.</summary>
	public static string Command(string line)
	{
		// The caller passes a trimmed, non-empty line, so words holds at least one entry; runs of
		// spaces count as one separator.
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string answer = null;
		// The tap, key, swipe and input commands let the game run 2 seconds after acting; wait
		// replaces this with its own number.
		float wait = 2f;
		switch (words[0])
		{
			case "tap":
				if (words.Length < 2) return "usage: tap NAME [N]";
				answer = Tap(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
				break;
			case "key":
				if (words.Length < 2) return "usage: key w|a|s|d|escape";
				Input.PressKey(words[1].ToLowerInvariant());
				break;
			case "swipe":
				if (words.Length < 2 || !Swipe(words[1])) return "usage: swipe up|down|left|right";
				break;
			case "input":
				if (words.Length < 2) return "usage: input NAME TEXT";
				// Everything after the input's name becomes its text, joined by single spaces;
				// with no text the input is submitted empty.
				answer = Type(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : "");
				break;
			case "wait":
				// The invariant culture makes "0.5" parse the same whatever the machine's locale.
				if (words.Length < 2 || !float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out wait))
					return "usage: wait SECONDS";
				break;
			case "look":
				// Look returns at once, with no time passing.
				return Look();
			default:
				return "unknown command: " + words[0] + " (tap, key, swipe, input, wait, look, quit)";
		}
		// Time runs only when the command had no answer, so a failed tap or input leaves the game
		// where it was.
		if (answer == null) Engine.Run(wait);
		return answer;
	}

	static GameObject FindActive(string name, int n)
	{
		// N counts from 1 among active objects of that name in hierarchy order: with N = 2 the
		// first match is skipped; N of 0 or less skips nothing.
		return InOrder().Where(o => o.name == name && o.activeInHierarchy).Skip(n - 1).FirstOrDefault();
	}

	/// <summary>Every object in the hierarchy's order: parents first, then their children in order.</summary>
	static IEnumerable<GameObject> InOrder()
	{
		// Roots are pushed in reverse, so the first root in Engine.Objects is the first one
		// popped.
		Stack<Transform> stack = new Stack<Transform>(Engine.Objects.Where(o => o.transform.parent == null).Select(o => o.transform).Reverse());
		while (stack.Count > 0)
		{
			Transform t = stack.Pop();
			yield return t.gameObject;
			// Children are pushed last-first, so child 0 is popped next: a root with children A
			// and B, where A has child a, yields root, A, a, B.
			for (int i = t.childCount - 1; i >= 0; i--) stack.Push(t.GetChild(i));
		}
	}

	/// <summary>NGUI's press, release and click, as a finger would.</summary>
	public static string Tap(string name, int n = 1)
	{
		GameObject go = FindActive(name, n);
		if (go == null) return "nothing active named " + name + (n > 1 ? " #" + n : "");
		// The mouse button is pressed for one frame before the messages go out, so scripts that
		// read input in Update see a press.
		Input.PressMouseButton(0);
		Engine.Step();
		// The messages go only to the components on that one object; objects without these
		// handlers are passed over without an error.
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		return null;
	}

	/// <summary>A finger swipe across the middle of the screen, after a press frame.</summary>
	public static bool Swipe(string direction)
	{
		// The swipe starts at the centre of the screen and travels 300 pixels; a positive y is the
		// move called up.
		Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Vector2 move;
		switch (direction)
		{
			case "up": move = new Vector2(0, 300); break;
			case "down": move = new Vector2(0, -300); break;
			case "left": move = new Vector2(-300, 0); break;
			case "right": move = new Vector2(300, 0); break;
			default: return false;
		}
		// As with a tap, one press frame runs before the gesture is sent.
		Input.PressMouseButton(0);
		Engine.Step();
		IT_Gesture.Swipe(start, new Vector2(start.x + move.x, start.y + move.y));
		return true;
	}

	static string Type(string name, string text)
	{
		GameObject go = FindActive(name, 1);
		// Only the first active object of that name is used, and it must carry a UIInput.
		UIInput input = go != null ? go.GetComponent<UIInput>() : null;
		if (input == null) return "no active input named " + name;
		input.value = text;
		// Submit fires the onSubmit delegates added in Build, such as StageManager's
		// InputSelectStage or the workshop's InputSearch.
		input.Submit();
		return null;
	}

	/// <summary>The screens and popups shown, their labels and buttons, and the board.</summary>
	public static string Look()
	{
		StringBuilder sb = new StringBuilder();
		// The active objects are listed once, up front, before the report is built.
		foreach (GameObject go in InOrder().Where(o => o.activeInHierarchy).ToList())
		{
			// Objects without an IScreen script are skipped, so only screens and popups get a
			// heading.
			IScreen screen = go.GetComponents<MonoBehaviour>().OfType<IScreen>().FirstOrDefault();
			if (screen == null || !Shown((MonoBehaviour)screen)) continue;
			sb.AppendLine("[" + go.name + "]");
			// Only active labels are listed, each as its name and text.
			foreach (UILabel label in go.GetComponentsInChildren<UILabel>(false))
				if (label.enabled && !string.IsNullOrEmpty(label.text)) sb.AppendLine("  " + label.name + ": " + label.text);
			// Distinct lists a name once however many buttons share it, so the three stage buttons
			// show as one ButtonStage.
			string buttons = string.Join(" ", go.GetComponentsInChildren<UIButton>(false).Where(b => b.isEnabled).Select(b => b.name).Distinct());
			if (buttons.Length > 0) sb.AppendLine("  buttons: " + buttons);
		}
		Stage stage = GameManager.Instance.currentStage;
		// The board shows only while the game screen object itself is switched on and the current
		// stage has its floor grid.
		if (stage != null && stage.stageFloorsInfo != null && ScreenManager.Instance.gameScreenGameObj.activeSelf)
		{
			// The header reads, for example, "board 4x3 (2/5 stepped):" for a board 4 cells wide
			// and 3 high.
			sb.AppendLine("board " + stage.width + "x" + stage.height + " (" + GameManager.Instance.qtyEmptyFloorStepped + "/" + stage.qtyEmptyFloor + " stepped):");
			for (int i = 0; i < stage.height; i++)
			{
				string[] cells = new string[stage.width];
				for (int j = 0; j < stage.width; j++)
				{
					// A cell shows its tile code unless a player stands there; two players on one
					// cell show the later one's number.
					cells[j] = stage.stageFloorsInfo[i, j].value;
					for (int p = 0; p < stage.players.Count; p++)
						if (stage.players[p].indexVertical == i && stage.players[p].indexHorizontal == j) cells[j] = (p + 1).ToString();
				}
				sb.AppendLine(Row(cells));
			}
		}
		// The hint's arrow (its rotation: 0 right, 90 up, 180 left, 270 down) and wrong mark.
		ScreenIngame ingame = ScreenManager.Instance.screenIngame;
		// The angle is cut to a whole number and divided by 90: 270 gives 3, down; 450 gives 5 % 4
		// = 1, up; 89.9 gives 0, right.
		if (ingame.arrow.gameObject.activeInHierarchy) sb.AppendLine("arrow: " + new[] { "right", "up", "left", "down" }[(int)ingame.arrow.localEulerAngles.z / 90 % 4]);
		if (ingame.wrong.gameObject.activeInHierarchy) sb.AppendLine("wrong move");
		ScreenWorkshop workshop = ScreenManager.Instance.screenWorkshop;
		if (workshop.panelEditor.activeInHierarchy)
		{
			// The editor's board, as ButtonFloorWorkshop N counts its cells: row by row.
			string[,] floors = WorkshopManager.Instance.floorsString;
			// The workshop board is printed whenever the editor panel is active, even while the
			// game board is printed too.
			sb.AppendLine("workshop board:");
			for (int i = 0; i < floors.GetLength(0); i++)
			{
				string[] cells = new string[floors.GetLength(1)];
				// An unset editor cell prints as E.
				for (int j = 0; j < cells.Length; j++) cells[j] = floors[i, j] ?? "E";
				sb.AppendLine(Row(cells));
			}
		}
		// Trimming drops the last line break; with nothing shown the answer is an empty string.
		return sb.ToString().TrimEnd();
	}

	/// <summary>One row of a board: its cells' codes, two characters each.</summary>
	static string Row(string[] cells)
	{
		// Each code is padded to two characters: the cells E, DU and 1 give "  E  DU 1 "; a longer
		// code is kept whole.
		return "  " + string.Join(" ", cells.Select(c => c.PadRight(2)));
	}

	/// <summary>A screen is shown while it is active and, where it has a content object, that is too.</summary>
	static bool Shown(MonoBehaviour screen)
	{
		// The content field is found by name among public instance fields; a screen without one,
		// or with it unset, counts as shown while its own object is active.
		FieldInfo content = screen.GetType().GetField("content");
		Transform t = content != null ? content.GetValue(screen) as Transform : null;
		// The skin notification shows without the loading popup.
		return t == null || t.gameObject.activeInHierarchy || screen is ScreenPopup && ((ScreenPopup)screen).notification.gameObject.activeInHierarchy;
	}
}
