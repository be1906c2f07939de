using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The workshop: the level editor (WorkshopManager's board), its test play, and the shared
/// levels: my levels, top 10, random levels and search by share code.
/// </summary>
public class ScreenWorkshop : MonoBehaviour, IScreen
{
	public Transform content;
	public UIButton uibuttonBack;
	public UISprite spriteTitle;
	public UISprite spriteTitleHeight;

	// Only one of these panels shows at a time.
	public GameObject panelEditor;
	public GameObject panelTest;
	public GameObject panelMyLevels;
	public GameObject panelTop10;

	public UILabel labelSize;
	public UIInput inputSearch;

	public UIGrid gridMyLevels;
	public UIGrid gridTop10;
	public Transform buttonMyLevelPrefab;
	public Transform buttonStageTop10Prefab;

	public bool started = false;
	public bool fromMainMenu;
	public bool fromChapterSelect;

	// False from the test's completion until the save popup is answered.
	public bool canPauseSaveOrRestart;

	public ButtonStageTop10 currentButtonTop10;

	private GameObject currentPanel;
	private bool testing;
	private string selectedFloor = "E";

	private List<ButtonMyLevel> myLevelButtons = new List<ButtonMyLevel>();
	private List<ButtonStageTop10> top10Buttons = new List<ButtonStageTop10>();
	private int currentMyLevelIndex;
	private int currentTop10Index;
	private int randomIndex = -1;
	private bool randomFetched;
	private int likesRound;

	private IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();

		gameObject.SetActive(false);

		started = true;
	}

	// Hiding the screen stops the likes requests.
	private void OnDisable()
	{
		likesRound++;
	}

	#region IScreen members

	public void Show()
	{
		// Coming back from a stage: the board goes away.
		ScreenManager.Instance.DisableGameScreenAndStopPlaying();

		content.SetLocalPositionX(600f);
		gameObject.SetActive(true);

		if (currentPanel == panelMyLevels)
			SetMyLevels();
		else if (currentPanel == panelTop10)
			RefreshTop10();
		ShowPanel(currentPanel != null && currentPanel != panelTest ? currentPanel : panelEditor);

		AnimateOpen();
	}

	public void Hide()
	{
		AnimateHide();
	}

	public void Back()
	{
		if (!ScreenManager.Instance.Animating)
		{
			ButtonBack();
		}
	}

	void AnimateOpen()
	{
		ScreenManager.Instance.Animating = true;
		content.DOLocalMoveX(0f, 0.3f).SetEase(Ease.OutBack).OnComplete(EndShow);
	}

	void AnimateHide()
	{
		ScreenManager.Instance.Animating = true;
		content.DOLocalMoveX(-600f, 0.3f).SetEase(Ease.InBack).OnComplete(EndHide);
	}

	private void EndShow()
	{
		ScreenManager.Instance.Animating = false;
	}

	private void EndHide()
	{
		ScreenManager.Instance.Animating = false;
		WorkshopManager.Instance.stageParent.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}

	#endregion

	// Called before Show when the workshop is opened from a menu: a new 4x4 board in the editor.
	public void ResetWorkshopScreen()
	{
		testing = false;
		selectedFloor = "E";
		currentPanel = panelEditor;
		WorkshopManager.Instance.ResetWorkshopStage();
	}

	void ShowPanel(GameObject panel)
	{
		currentPanel = panel;
		panelEditor.SetActive(panel == panelEditor);
		panelTest.SetActive(panel == panelTest);
		panelMyLevels.SetActive(panel == panelMyLevels);
		panelTop10.SetActive(panel == panelTop10);

		if (panel == panelEditor)
		{
			// The board is drawn again: other screens recycle the same tile pools.
			WorkshopManager.Instance.LoadWorkshopStage();
			UpdateSizeLabel();
		}
		else if (panel != panelTest)
		{
			WorkshopManager.Instance.stageParent.gameObject.SetActive(false);
		}
	}

	// Leaves the test, the lists, or the workshop, in that order.
	public void ButtonBack()
	{
		if (ScreenManager.Instance.Animating)
			return;

		if (testing)
		{
			if (canPauseSaveOrRestart)
				EndTest();
		}
		else if (currentPanel != panelEditor)
		{
			ShowPanel(panelEditor);
		}
		else if (fromChapterSelect)
		{
			ScreenManager.Instance.Show(ScreenManager.Instance.screenChapterSelect);
		}
		else
		{
			ScreenManager.Instance.Show(ScreenManager.Instance.screenMainMenu);
		}
	}

	#region Editor

	// Palette buttons carry a ButtonSelectFloor with the tile code they pick.
	public void ButtonSelectFloor()
	{
		selectedFloor = UIButton.current.GetComponent<ButtonSelectFloor>().floorString;
	}

	// A board cell: puts the picked tile, within the player and portal limits.
	public void ButtonFloorWorkshop()
	{
		ButtonFloorWorkshop cell = UIButton.current.GetComponent<ButtonFloorWorkshop>();
		string old = cell.floorString;

		if (old == selectedFloor)
			return;

		// The replaced tile gives its player or portal back first, so a player can replace a
		// player at the limit; SetFloor counts the new one.
		CountFloor(old, -1);

		if (!WorkshopManager.Instance.CanPutFloor(selectedFloor))
		{
			CountFloor(old, 1);
			return;
		}

		cell.SetFloor(selectedFloor, true);
	}

	void CountFloor(string floor, int amount)
	{
		if (floor == "PN" || floor == "PI")
			WorkshopManager.Instance.qtyPlayers += amount;
		else if (floor == "P")
			WorkshopManager.Instance.qtyPortals += amount;
	}

	int BoardWidth { get { return WorkshopManager.Instance.floorsString.GetLength(1); } }
	int BoardHeight { get { return WorkshopManager.Instance.floorsString.GetLength(0); } }

	public void ButtonWidthPlus() { Resize(BoardWidth + 1, BoardHeight); }
	public void ButtonWidthMinus() { Resize(BoardWidth - 1, BoardHeight); }
	public void ButtonHeightPlus() { Resize(BoardWidth, BoardHeight + 1); }
	public void ButtonHeightMinus() { Resize(BoardWidth, BoardHeight - 1); }

	// Keeps what fits.
	void Resize(int width, int height)
	{
		if (width < 1 || height < 1 || width > WorkshopManager.maxSize || height > WorkshopManager.maxSize)
			return;

		WorkshopManager.Instance.ResizeStage(width, height);
		UpdateSizeLabel();
	}

	public void ButtonClear()
	{
		WorkshopManager.Instance.ClearBoard();
	}

	void UpdateSizeLabel()
	{
		labelSize.text = BoardWidth + "x" + BoardHeight;
	}

	#endregion

	#region Test and save

	// Plays the board here (the in-game screen stays closed), recording one letter a move.
	public void ButtonTest()
	{
		if (ScreenManager.Instance.Animating || !WorkshopManager.Instance.CanTest())
			return;

		testing = true;
		canPauseSaveOrRestart = true;
		GameManager.Instance.workshopMode = true;
		StageManager.Instance.qtyRestart = 0;
		ScreenManager.Instance.screenIngame.ResetScreen();

		ScreenManager.Instance.EnableGameScreenAndStartPlaying();
		WorkshopManager.Instance.CreateStageString();
		ShowPanel(panelTest);
	}

	public void ButtonRestartTest()
	{
		if (!ScreenManager.Instance.Animating && testing && canPauseSaveOrRestart)
		{
			// Kept at zero so the in-game help popup never comes up here.
			StageManager.Instance.qtyRestart = 0;
			WorkshopManager.Instance.LoadCurrentStage();
			GameManager.Instance.Playing = true;
		}
	}

	// Back to the editor with the same board (also the No of the save popup).
	public void EndTest()
	{
		testing = false;
		GameManager.Instance.checkMove = false;
		canPauseSaveOrRestart = true;
		GameManager.Instance.workshopMode = false;
		StageManager.Instance.qtyRestart = 0;
		ScreenManager.Instance.DisableGameScreenAndStopPlaying();
		ShowPanel(panelEditor);
	}

	// Invoked by name by WorkshopManager a second after the test board is completed.
	public void OpenPopupSaveStage()
	{
		PopupDalrimex.Instance.ShowPopupYesNo(gameObject, "SaveStage", "SaveStage", "EndTest");
	}

	// Yes of the save popup: sends "WxH/rows/solution" to the server.
	public void SaveStage()
	{
		WorkshopManager.Instance.AddSolutionToStage();
		EndTest();
		AskServer("SaveStage", new string[] { WorkshopManager.Instance.stringStage });
	}

	// ServerManager, once the server gave the new level its id (already in my levels).
	public void SaveStageCompleted(string shareCode)
	{
		ScreenManager.Instance.Hide(ScreenPopup.Instance);
		PopupDalrimex.Instance.ShowPopupOk("StageSaved", new string[] { shareCode });

		if (!StageManager.Instance.playerSkins[StoreManager.skinCreateWorkshop].unlocked)
		{
			StoreManager.Instance.UnlockAchievementSkin(StoreManager.skinCreateWorkshop, true);
		}
		SaveManager.Instance.AchievementCreateLevel();
	}

	#endregion

	#region Playing shared levels

	// The loading popup shows until ServerManager (or InternetChecker, offline) hides it.
	void AskServer(string method, string[] parameters)
	{
		ScreenManager.Instance.ShowUpon(ScreenPopup.Instance);
		InternetChecker.Instance.CheckInternetAndExecuteOnServer(method, parameters);
	}

	// Asked quietly: nothing is said when it fails.
	void AskLikes(Stage stage)
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			InternetChecker.Instance.CheckInternetAndExecuteOnServer("GetLikesDislikes", new string[] { stage.id.ToString() });
		}
	}

	void PlayStage(Stage stage, GameManager.StageType type)
	{
		ScreenManager manager = ScreenManager.Instance;

		GameManager.Instance.currentStageType = type;
		GameManager.Instance.workshopMode = false;
		StageManager.Instance.qtyRestart = 0;

		// The list's requests stop: a new one would replace the played level's answer.
		likesRound++;

		manager.EnableGameScreenAndStartPlaying();
		StageManager.Instance.LoadStage(stage);

		if (manager.openScreens.Contains(manager.screenIngame))
		{
			// Level complete's Next of a random level: the in-game screen is already open.
			manager.screenIngame.ResetScreen();
			manager.screenIngame.ShowLikesDislikes();
			GameManager.Instance.Playing = true;
		}
		else
		{
			manager.Show(manager.screenIngame);
		}
	}

	#endregion

	#region My levels

	public void ButtonMyLevels()
	{
		if (!ScreenManager.Instance.Animating)
		{
			SetMyLevels();
			ShowPanel(panelMyLevels);

			likesRound++;
			StartCoroutine(AskLikesMyLevels(likesRound));
		}
	}

	void SetMyLevels()
	{
		buttonMyLevelPrefab.RecycleAll();
		myLevelButtons.Clear();

		List<Stage> stages = SaveManager.Instance.myStages;
		for (int i = 0; i < stages.Count; i++)
		{
			Transform t = buttonMyLevelPrefab.Spawn(gridMyLevels.transform);
			t.name = "ButtonPlayMyLevel";
			t.localScale = Vector3.one;

			ButtonMyLevel button = t.GetComponent<ButtonMyLevel>();
			button.Set(i, stages[i]);
			myLevelButtons.Add(button);
		}

		gridMyLevels.Reposition();
		RefreshLikes();
	}

	// One request at a time: ServerManager keeps a single request, which a second one replaces.
	// A level played later shows its counts from the same Stage (likesDislikesReceived).
	// A newer round (or leaving the list) ends this one.
	IEnumerator AskLikesMyLevels(int round)
	{
		List<Stage> stages = new List<Stage>(SaveManager.Instance.myStages);

		for (int i = 0; i < stages.Count && round == likesRound; i++)
		{
			AskLikes(stages[i]);
			yield return null;
			yield return null;
			RefreshLikes();
		}
	}

	// Entries may have child labels "LabelLikes" and "LabelDislikes".
	void RefreshLikes()
	{
		for (int i = 0; i < myLevelButtons.Count; i++)
		{
			SetChildLabel(myLevelButtons[i].transform, "LabelLikes", myLevelButtons[i].stage.likes);
			SetChildLabel(myLevelButtons[i].transform, "LabelDislikes", myLevelButtons[i].stage.dislikes);
		}
	}

	void SetChildLabel(Transform parent, string name, int value)
	{
		Transform child = parent.FindChild(name);
		if (child != null)
			child.GetComponent<UILabel>().text = value.ToString();
	}

	ButtonMyLevel CurrentMyLevelButton()
	{
		return NGUITools.FindInParents<ButtonMyLevel>(UIButton.current.gameObject);
	}

	public void ButtonPlayMyLevel()
	{
		if (!ScreenManager.Instance.Animating)
		{
			ButtonMyLevel button = CurrentMyLevelButton();
			currentMyLevelIndex = button.index;
			PlayStage(button.stage, GameManager.StageType.My);
		}
	}

	public void ButtonDeleteMyLevel()
	{
		if (!ScreenManager.Instance.Animating)
		{
			SaveManager.Instance.DeleteMyStage(CurrentMyLevelButton().stage);
			SetMyLevels();
		}
	}

	// The preview is drawn with this screen hidden; GeneralSharing calls EndScreenshot after.
	public void ButtonShareMyLevel()
	{
		if (!ScreenManager.Instance.Animating)
		{
			Stage stage = CurrentMyLevelButton().stage;
			gameObject.SetActive(false);

			ScreenManager.Instance.screenshotContent.LoadScreenshotStage(stage, GeneralSharing.ShareType.Level);
			GeneralSharing.Instance.shareCode = stage.shareCode;
			GeneralSharing.Instance.OnMediaSharingClick(GeneralSharing.ShareType.Level);
		}
	}

	public void EndScreenshot()
	{
		ScreenManager.Instance.screenshotContent.DisableQuestionMarks();
		ScreenManager.Instance.screenshotContent.gameObject.SetActive(false);
		gameObject.SetActive(true);
	}

	public bool AdvanceToNextStageMyLevels()
	{
		if (currentMyLevelIndex + 1 < SaveManager.Instance.myStages.Count)
		{
			currentMyLevelIndex++;
			return true;
		}

		return false;
	}

	public Stage CurrentStageMyLevels()
	{
		return SaveManager.Instance.myStages[currentMyLevelIndex];
	}

	#endregion

	#region Top 10

	public void ButtonTop10()
	{
		if (!ScreenManager.Instance.Animating)
		{
			// SaveManager adds to the list it has, so it starts empty.
			SaveManager.Instance.top10Stages.Clear();
			AskServer("GetTop10", null);
		}
	}

	// ServerManager, once SaveManager holds the top 10.
	public void SetTop10()
	{
		buttonStageTop10Prefab.RecycleAll();
		top10Buttons.Clear();

		List<Stage> stages = SaveManager.Instance.top10Stages;
		for (int i = 0; i < stages.Count; i++)
		{
			Transform t = buttonStageTop10Prefab.Spawn(gridTop10.transform);
			t.name = "ButtonPlayTop10";
			t.localScale = Vector3.one;
			ButtonStageTop10 button = t.GetComponent<ButtonStageTop10>();
			button.Set(i, stages[i]);
			top10Buttons.Add(button);
		}

		gridTop10.Reposition();
		ShowPanel(panelTop10);
	}

	// New marks and crowns change as the levels are played.
	void RefreshTop10()
	{
		for (int i = 0; i < top10Buttons.Count; i++)
		{
			top10Buttons[i].Set(i, top10Buttons[i].stage);
		}
	}

	public void ButtonPlayTop10()
	{
		if (ScreenManager.Instance.Animating)
			return;

		ButtonStageTop10 button = NGUITools.FindInParents<ButtonStageTop10>(UIButton.current.gameObject);

		// A level with a tile code this build does not know offers the store.
		if (button.stage.isInvalid)
		{
			PopupDalrimex.Instance.ShowPopupYesNo(ServerManager.Instance.gameObject, "UpdateYourGame", "GoToStore");
			return;
		}

		currentTop10Index = button.index;
		currentButtonTop10 = button;
		PlayStage(button.stage, GameManager.StageType.Top10);
	}

	// Invalid levels are skipped.
	public bool AdvanceToNextStageTop10()
	{
		for (int i = currentTop10Index + 1; i < top10Buttons.Count; i++)
		{
			if (!top10Buttons[i].stage.isInvalid)
			{
				currentTop10Index = i;
				currentButtonTop10 = top10Buttons[i];
				return true;
			}
		}

		return false;
	}

	public Stage CurrentStageTop10()
	{
		return top10Buttons[currentTop10Index].stage;
	}

	#endregion

	#region Random and search

	public void ButtonRandom()
	{
		if (!ScreenManager.Instance.Animating)
		{
			AskRandom();
		}
	}

	void AskRandom()
	{
		randomIndex = -1;
		randomFetched = true;
		AskServer("GetRandom", null);
	}

	// The next random level; when they run out the server is asked for more.
	public void LoadRandomStage()
	{
		randomIndex++;

		if (randomIndex < SaveManager.Instance.randomStages.Count)
		{
			randomFetched = false;
			PlayStage(SaveManager.Instance.randomStages[randomIndex], GameManager.StageType.Random);
		}
		else if (randomFetched)
		{
			// A fresh answer with no valid level: asking again would never end.
			randomFetched = false;
			PopupDalrimex.Instance.ShowPopupOk("RetrievingInfoError");
		}
		else
		{
			AskRandom();
		}
	}

	// onSubmit of the input "InputSearch".
	public void InputSearch()
	{
		Search(UIInput.current.value);
	}

	void Search(string code)
	{
		code = code.Trim();

		if (code != string.Empty && !ScreenManager.Instance.Animating)
		{
			AskServer("GetStageByID", new string[] { Base36.Decode(code).ToString() });
		}
	}

	// ServerManager, with the level found by its share code.
	public void LoadSearchStage(Stage stage)
	{
		PlayStage(stage, GameManager.StageType.Search);
	}

	#endregion
}
