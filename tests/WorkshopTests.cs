// The workshop editor, its test play and saving, and my levels through the scene as the start
// program joins it, with the editor's rules and the server's error paths.
using UnityEngine;
using Xunit;

public class WorkshopTests
{
	static void Put(TestGame game, int palette, params int[] cells)
	{
		// Cells are numbered from 1 row by row: on a 5-wide board cell 17 is row 3, column 1 (3 *
		// 5 + 1 + 1).
		game.Do("tap ButtonSelectFloor " + palette);
		foreach (int cell in cells) game.Do("tap ButtonFloorWorkshop(Clone) " + cell);
	}

	// The editor's board as the level string writes it: rows by ',', cells by ' '.
	static string Board()
	{
		string[,] floors = WorkshopManager.Instance.floorsString;
		string board = "";
		for (int i = 0; i < floors.GetLength(0); i++)
			for (int j = 0; j < floors.GetLength(1); j++)
				board += floors[i, j] + (j < floors.GetLength(1) - 1 ? " " : i < floors.GetLength(0) - 1 ? "," : "");
		return board;
	}

	// A 2x2 board with a player in the corner, solved by "rdl".
	static void SmallBoard(TestGame game)
	{
		// The default 4x4 shrinks by two each way to 2x2; palette 2 at cell 1 puts the player in
		// the top-left corner.
		game.Do("tap ButtonWidthMinus", "tap ButtonWidthMinus", "tap ButtonHeightMinus", "tap ButtonHeightMinus");
		Put(game, 2, 1);
	}

	static void TestAndSave(TestGame game)
	{
		// Tests, solves by "rdl", saves with Yes and closes the saved message with Ok.
		game.Do("tap ButtonTest");
		game.Play("rdl");
		game.Do("tap ButtonYes", "tap ButtonOk");
	}

	[Fact]
	public void BuildsTestsAndSavesALevelThatGetsItsShareCode()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("tap ButtonWorkshop");
			Assert.Equal("E E E E,E E E E,E E E E,E E E E", Board());
			game.Do("tap ButtonWidthPlus");
			Put(game, 2, 1);
			Put(game, 4, 17);
			Put(game, 5, 16, 20);
			// Palette 2 put PN at cell 1, palette 4 B at cell 17 and palette 5 P at cells 16 and
			// 20 of the 5x4 board.
			Assert.Equal("PN E E E E,E E E E E,E E E E E,P B E E P", Board());

			game.Do("tap ButtonTest");
			Assert.Contains("board 5x4 (0/16 stepped)", game.Look());
			game.Play("rdurdlu");
			// The last move completes it; the save offer comes a second later.
			Input.PressKey("a");
			Engine.Run(0.5f);
			Assert.False(game.Shows("SaveStage"));
			Engine.Run(1f);
			Assert.True(game.Shows("SaveStage"));

			game.Do("tap ButtonYes");
			Assert.Contains(string.Format(Localization.Get("StageSaved"), "000RS"), game.Look());
			// Saved as id, size, rows and the recorded moves: "rdurdlu" plus the final "a" gives
			// "rdurdlul".
			Assert.Equal("1000/5x4/PN E E E E,E E E E E,E E E E E,P B E E P/rdurdlul", ES2.Load<string>("MyStage-1000"));
			Assert.True(ES2.Load<bool>("Skin" + StoreManager.skinCreateWorkshop));
			Assert.Contains("labelNotification: ", game.Look());
			Assert.Contains("Social: achievement CgkIyu7gkJEYEAIQDA 100", game.Log.ToString());
			Assert.Contains("workshop board:", game.Look());

			game.Do("tap ButtonOk", "tap ButtonBack");
			Assert.Contains("[ScreenMainMenu]", game.Look());
		}
	}

	[Fact]
	public void MyLevelsListsPlaysAndDeletesForGood()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("tap ButtonWorkshop");
			SmallBoard(game);
			TestAndSave(game);
			// Two saves of the same board get ids 1000 and 1001, codes 000RS and 000RT.
			TestAndSave(game);
			// A like from a player who found it by its code.
			game.Do("input InputSearch 000RT");
			game.Play("rdl");
			game.Do("tap ButtonLike", "tap ButtonMenu", "tap ButtonMyLevels");
			string look = game.Look();
			Assert.Contains("labelStageName: Stage 1\n  labelStageShareCode: 000RS", look.Replace("\r", ""));
			Assert.Contains("labelStageName: Stage 2\n  labelStageShareCode: 000RT", look.Replace("\r", ""));

			// Play the first; Next plays the second; at the end Next returns to the list.
			game.Do("tap ButtonPlayMyLevel 1");
			Assert.Equal(GameManager.StageType.My, GameManager.Instance.currentStageType);
			Assert.Contains("labelCode: 000RS", game.Look());
			game.Play("rdl");
			game.Do("tap ButtonNext");
			Assert.Contains("labelCode: 000RT", game.Look());
			game.Play("rdl");
			game.Do("tap ButtonNext");
			// After the last level, Next goes back to the list.
			Assert.Contains("ButtonPlayMyLevel", game.Look());

			game.Do("tap ButtonDeleteMyLevel 1");
			Assert.DoesNotContain("000RS", game.Look());
			// After deleting and restarting, the level is still gone and 000RT moves up to Stage
			// 1, keeping its like.
			game.Start();
			game.Do("tap ButtonWorkshop", "tap ButtonMyLevels");
			look = game.Look();
			Assert.DoesNotContain("000RS", look);
			Assert.Contains("labelStageName: Stage 1\n  labelStageShareCode: 000RT", look.Replace("\r", ""));
			Assert.Contains("LabelLikes: 1", look);
		}
	}

	[Fact]
	public void EditorKeepsToTheLimitsAndRequirements()
	{
		using (TestGame game = new TestGame())
		{
			// From chapter select: a tap centres the workshop item, a second opens it.
			game.Do("tap ButtonPlay", "tap ButtonWorkshop", "tap ButtonWorkshop");
			game.Do("tap ButtonTest");
			// An empty board cannot be tested without a player.
			Assert.True(game.Shows("PlayerRequirement"));
			game.Do("tap ButtonOk");

			Put(game, 2, 1, 2);
			Put(game, 3, 3);
			Assert.True(game.Shows("PlayerLimit"));
			game.Do("tap ButtonOk");
			// A player may replace a player at the limit: the replaced one gives its count back.
			game.Do("tap ButtonFloorWorkshop(Clone) 1");
			Assert.Equal("PI PN E E", Board().Substring(0, 9));
			Assert.Equal(2, WorkshopManager.Instance.qtyPlayers);

			Put(game, 5, 5);
			game.Do("tap ButtonTest");
			Assert.True(game.Shows("PortalRequirement"));
			game.Do("tap ButtonOk");
			// Cells 5 and 6 hold two portals; cell 7 is refused at the limit.
			game.Do("tap ButtonFloorWorkshop(Clone) 6", "tap ButtonFloorWorkshop(Clone) 7");
			Assert.True(game.Shows("PortalLimit"));
			game.Do("tap ButtonOk");
			Put(game, 1, 5);
			// Palette 1 empties cell 5 and gives a portal back, so 7 can take one: portals at 6
			// and 7.
			Put(game, 5, 7);
			Assert.Equal("E P P E", Board().Substring(10, 7));
			Assert.Equal(2, WorkshopManager.Instance.qtyPortals);

			game.Do("tap ButtonTest");
			// With two players and two portals, Test starts play.
			Assert.Contains("ButtonRestartTest", game.Look());
			game.Do("tap ButtonBack", "tap ButtonBack");
			Assert.Contains("[ScreenChapterSelect]", game.Look());
		}
	}

	[Fact]
	public void ResizeKeepsWhatFitsWithinOneToEightAndClearEmpties()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("tap ButtonWorkshop");
			Put(game, 2, 1);
			Put(game, 5, 16);
			// Five steps from 4 would be 9, but the size stops at 8; placed tiles keep their
			// coordinates.
			for (int i = 0; i < 5; i++) game.Do("tap ButtonWidthPlus", "tap ButtonHeightPlus");
			Assert.Contains("labelSize: 8x8", game.Look());
			Assert.Equal("PN", WorkshopManager.Instance.floorsString[0, 0]);
			// Cell 16 on the 4x4 board was row 3, column 3.
			Assert.Equal("P", WorkshopManager.Instance.floorsString[3, 3]);
			Assert.Equal("E", WorkshopManager.Instance.floorsString[7, 7]);

			// Eight steps from 8 stop at 1; only [0, 0] fits, so the portal is dropped and its
			// count goes to 0.
			for (int i = 0; i < 8; i++) game.Do("tap ButtonWidthMinus", "tap ButtonHeightMinus");
			Assert.Contains("labelSize: 1x1", game.Look());
			Assert.Equal("PN", Board());
			Assert.Equal(0, WorkshopManager.Instance.qtyPortals);
			game.Do("tap ButtonHeightPlus");
			// Growing again adds an empty row.
			Assert.Equal("PN,E", Board());

			game.Do("tap ButtonClear");
			Assert.Equal("E,E", Board());
			// Clear empties every cell; the two children are the two cells, and no player is left.
			Assert.Equal(2, WorkshopManager.Instance.stageParentPosition.childCount);
			Assert.Equal(0, WorkshopManager.Instance.qtyPlayers);
		}
	}

	[Fact]
	public void TestPlayRecordsOneLetterPerMoveAndNoLeavesItUnsaved()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("tap ButtonWorkshop");
			SmallBoard(game);
			game.Do("tap ButtonTest");
			Assert.True(GameManager.Instance.workshopMode);
			game.Play("lr");
			// From the top-left corner "l" is blocked and records nothing, so only "r" is kept.
			Assert.Equal("r", WorkshopManager.Instance.solution);
			game.Do("tap ButtonRestartTest");
			// Restarting the test clears the recorded moves and the board's progress.
			Assert.Equal("", WorkshopManager.Instance.solution);
			Assert.Contains("board 2x2 (0/3 stepped)", game.Look());

			game.Play("rdl");
			Assert.Equal("rdl", WorkshopManager.Instance.solution);
			// Completed: no restart until the offer is answered.
			game.Do("tap ButtonRestartTest");
			Assert.Equal("rdl", WorkshopManager.Instance.solution);
			game.Do("tap ButtonNo");
			Assert.Empty(SaveManager.Instance.myStages);
			// No saves nothing, leaves workshop mode and keeps the board in the editor.
			Assert.False(GameManager.Instance.workshopMode);
			Assert.Equal("PN E,E E", Board());
		}
	}

	[Fact]
	public void AHintLeftOnACampaignStageIsOffInTestPlay()
	{
		using (TestGame game = new TestGame())
		{
			// A hint is started on a campaign stage and left unfinished.
			game.Do("tap ButtonPlay", "tap ButtonChapter", "tap ButtonStage", "tap ButtonSolution", "tap ButtonYesSolution");
			game.Do("tap ButtonBack", "tap ButtonBack", "tap ButtonBack", "tap ButtonWorkshop");
			SmallBoard(game);
			game.Do("tap ButtonTest");
			game.Play("rd");
			Assert.DoesNotContain("Exception", game.Log.ToString());
			// The hint is off in test play: two moves, no exception logged, and 2 of 3 floors
			// stepped.
			Assert.Contains("board 2x2 (2/3 stepped)", game.Look());
		}
	}

	[Fact]
	public void ServerDownOrNoConnectionSaysSo()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("tap ButtonWorkshop");
			SmallBoard(game);
			game.Do("tap ButtonTest");
			game.Play("rdl");
			// Stopped after the solve, so only the save fails: an error with no popup screen left,
			// nothing saved and no skin unlocked.
			game.Server.Stop();
			game.Do("tap ButtonYes");
			Assert.True(game.Shows("SaveStageError"));
			Assert.DoesNotContain("[ScreenPopup]", game.Look());
			Assert.Empty(SaveManager.Instance.myStages);
			Assert.False(ES2.Exists("Skin" + StoreManager.skinCreateWorkshop));
			game.Do("tap ButtonOk");

			Application.internetReachability = NetworkReachability.NotReachable;
			game.Do("tap ButtonTop10");
			// Offline, Top 10 says there is no connection instead of fetching.
			Assert.True(game.Shows("NoConnection"));
			Assert.DoesNotContain("[ScreenPopup]", game.Look());
		}
	}
}
