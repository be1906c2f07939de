// Chapter select, stage select, playing a stage by its rules and level complete through the scene
// as the start program joins it.
using DG.Tweening;
using UnityEngine;
using Xunit;

public class CampaignTests
{
	static string At(int player)
	{
		Player p = GameManager.Instance.currentStage.players[player];
		return p.indexVertical + "," + p.indexHorizontal;
	}

	static string Tile(int row, int column)
	{
		return GameManager.Instance.currentStage.stageFloorsInfo[row, column].value;
	}

	// The turn ended: no player slides or tries to, and input is taken again.
	static void AssertTurnEnded()
	{
		Assert.False(GameManager.Instance.checkMove);
		Assert.All(GameManager.Instance.currentStage.players, p => Assert.False(p.moving || p.tryingMove));
	}

	[Fact]
	public void ChapterSelectOpensAChapterAndBuysChapterTwoWithEarnedCoins()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("tap ButtonPlay");
			string look = game.Look();
			Assert.Contains("labelStages: 0/3", look);
			Assert.Contains("labelPrice: 900", look);
			Assert.DoesNotContain("labelPrice: 0", look);

			// Off the centre: only centred. Centred and locked without coins: the bank popup.
			game.Do("tap ButtonChapter 2");
			Assert.DoesNotContain("[PopupBankManager]", game.Look());
			game.Do("tap ButtonChapter 2");
			Assert.Contains("900", game.Look().Split("[ScreenChapterSelect]")[0]);
			Assert.Contains("[PopupBankManager]", game.Look());
			game.Do("tap ButtonNo");

			for (int i = 0; i < 9; i++) game.Do("tap ButtonWatchVideo", "tap ButtonOk");
			Assert.Equal(900, SaveManager.Instance.Money);

			game.Do("tap ButtonChapter 2");
			Assert.Contains("[PopupDalrimex]", game.Look());
			game.Do("tap ButtonYes");
			Assert.Equal(0, SaveManager.Instance.Money);
			Assert.True(ES2.Load<bool>("Chapter2"));
			look = game.Look();
			Assert.DoesNotContain("labelPrice: 900", look);
			Assert.Equal(2, look.Split("labelStages: 0/3").Length - 1);

			game.Do("tap ButtonChapter 2");
			Assert.Contains("[ScreenStageSelect]", game.Look());
			Assert.Equal(ScreenManager.Instance.screenChapterSelect.buttonsChapter[1].spriteButton.color, ScreenManager.Instance.screenStageSelect.backgroundSprite.color);

			game.Do("key escape", "key escape");
			Assert.Contains("[ScreenMainMenu]", game.Look());
		}
	}

	[Fact]
	public void StageSelectShowsTheChapterStagesAndPlaysAnOpenOne()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("tap ButtonPlay", "tap ButtonChapter");
			string look = game.Look();
			Assert.Contains("labelNumber: 1", look);
			Assert.DoesNotContain("labelNumber: 2", look);
			ScreenStageSelect select = ScreenManager.Instance.screenStageSelect;
			Assert.False(select.buttonsStage[1].button.isEnabled);
			Assert.Equal(ScreenManager.Instance.screenChapterSelect.buttonsChapter[0].colorHeight, select.buttonsStage[0].button.defaultColor);

			game.Do("tap ButtonStage 2");
			Assert.DoesNotContain("[ScreenIngame]", game.Look());

			game.Do("tap ButtonStage");
			Assert.Contains("labelStage: 1-1", game.Look());
			Assert.Equal(GameManager.StageType.Normal, GameManager.Instance.currentStageType);

			game.Do("key escape");
			Assert.Contains("[ScreenStageSelect]", game.Look());
			game.Do("key escape");
			Assert.Contains("[ScreenChapterSelect]", game.Look());

			// The in-game Back beneath level complete leaves both for the stage list.
			game.Do("tap ButtonChapter", "tap ButtonStage");
			game.Play("rdl");
			game.Do("tap ButtonBack");
			Assert.DoesNotContain("[ScreenLevelComplete]", game.Look());
			game.Do("key escape");
			Assert.Contains("[ScreenChapterSelect]", game.Look());
		}
	}

	[Fact]
	public void PlayingTheFirstStageSlidesShowsTheCellAndRestarts()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("tap ButtonPlay", "tap ButtonChapter", "tap ButtonStage");
			// Stage id 1: the tutorial hand loops until the first move right.
			Assert.True(DOTween.IsTweening("fadeOut"));
			game.Do("key s");
			Assert.True(DOTween.IsTweening("fadeOut"));
			Assert.Contains("labelCurrentIndex: 1x2", game.Look());

			game.Do("swipe right");
			Assert.False(DOTween.IsTweening("fadeOut"));
			Assert.Equal("1,2", At(0));
			Assert.Equal(3, GameManager.Instance.qtyEmptyFloorStepped);
			Assert.Contains("  S  S  1", game.Look());
			Assert.Contains("labelCurrentIndex: 3x2", game.Look());
			AssertTurnEnded();

			game.Do("tap ButtonRestart");
			Assert.Equal("0,0", At(0));
			Assert.Equal(0, GameManager.Instance.qtyEmptyFloorStepped);
			Assert.Equal("E", Tile(1, 0));
			Assert.Contains("[ScreenIngame]", game.Look());
		}
	}

	[Fact]
	public void LevelCompletePaysOnceAndNextPlaysTheChapterToItsEnd()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("tap ButtonPlay", "tap ButtonChapter", "tap ButtonStage");
			game.Play("rdl");
			string look = game.Look();
			Assert.Contains("[ScreenLevelComplete]", look);
			Assert.Contains("labelEarnedCoins: +150", look);
			Assert.Equal(150, SaveManager.Instance.Money);
			Assert.Equal(1, SaveManager.Instance.qtyPlays);
			Assert.True(ES2.Load<bool>("Ch1-Stg2"));

			// A replay pays nothing.
			game.Do("tap ButtonRestart");
			Assert.DoesNotContain("[ScreenLevelComplete]", game.Look());
			game.Play("rdl");
			Assert.DoesNotContain("labelEarnedCoins", game.Look());
			Assert.Equal(150, SaveManager.Instance.Money);

			game.Do("tap ButtonNext");
			Assert.Contains("labelStage: 1-2", game.Look());
			game.Play("rdlu");
			game.Do("tap ButtonMenu");
			look = game.Look();
			Assert.Contains("[ScreenStageSelect]", look);
			Assert.Contains("labelNumber: 3", look);
			Assert.True(ScreenManager.Instance.screenStageSelect.buttonsStage[1].spriteStar.enabled);

			game.Do("tap ButtonStage 3");
			game.Play("lurdrdl");
			Assert.Equal(450, SaveManager.Instance.Money);
			game.Do("tap ButtonNext");
			Assert.Contains("[ScreenStageSelect]", game.Look());
			game.Do("key escape");
			Assert.Contains("labelStages: 3/3", game.Look());
		}
	}

	// The rules of play on the campaign's stages, loaded through the developer panel.
	[Fact]
	public void SlidesStopAtTheEdgeABlockASteppedTileAndAnotherPlayer()
	{
		using (TestGame game = new TestGame(testMode: true))
		{
			game.Do("input InputSelectStage 2");
			game.Play("r");
			Assert.Equal("0,2", At(0));
			game.Play("dlu");
			Assert.Equal("1,0", At(0));
			Assert.Equal("S", Tile(0, 0));
			game.Play("r");
			Assert.Equal("1,0", At(0));
			AssertTurnEnded();

			game.Do("input InputSelectStage 4");
			game.Play("r");
			Assert.Equal("0,1", At(0));
			Assert.Equal("0,2", At(1));

			// Input while the players slide is ignored.
			game.Do("input InputSelectStage 1");
			Input.PressKey("d");
			Engine.Run(0.1f);
			Assert.True(GameManager.Instance.currentStage.players[0].tryingMove);
			Input.PressKey("s");
			game.Do("wait 1");
			Assert.Equal("0,2", At(0));
			AssertTurnEnded();
		}
	}

	[Fact]
	public void InvertedPlayersGoTheOtherWayAndArrowsTurnTheSlide()
	{
		using (TestGame game = new TestGame(testMode: true))
		{
			game.Do("input InputSelectStage 7");
			game.Play("u");
			Assert.Equal("2,0", At(0));

			// Up onto the down arrow whose way down is stepped: the slide stops on it.
			game.Do("input InputSelectStage 13");
			game.Play("dru");
			Assert.Equal("2,3", At(0));
			// Up onto the right arrow at row 1, column 1, then right to the edge.
			game.Play("lu");
			Assert.Equal("1,3", At(0));
			Assert.Equal("DR", Tile(1, 1));
			AssertTurnEnded();
		}
	}

	[Fact]
	public void PortalsSendThePlayerOutOfTheOtherUnlessThatExitIsTaken()
	{
		using (TestGame game = new TestGame(testMode: true))
		{
			game.Do("input InputSelectStage 11");
			game.Play("rdl");
			// Player 1 went left into the portal at row 1 and on out of the one at row 0, column 0.
			Assert.Equal("0,0", At(0));
			Assert.Equal("S", Tile(1, 2));

			// Player 2 enters that portal while player 1 stands on its exit: it stops on the entry.
			game.Play("ur");
			Assert.Equal("1,1", At(1));
			Assert.Equal("0,0", At(0));
			AssertTurnEnded();
		}
	}

	[Fact]
	public void APlayerHoldsThePortalItEndsOnAndALonePortalIsPassedOver()
	{
		using (TestGame game = new TestGame())
		{
			game.Server.AddStage("4x2/PN P B E,PN E P B", "");
			game.Server.AddStage("3x2/PN P E,E E E", "");
			// Player 1 comes out at row 1 and stops on that portal: player 2 stops before it.
			game.Do("tap ButtonWorkshop", "input InputSearch 000RS");
			game.Play("r");
			Assert.Equal("1,2", At(0));
			Assert.Equal("1,1", At(1));

			game.Do("tap ButtonBack", "input InputSearch 000RT");
			Assert.Contains("[ScreenIngame]", game.Look());
			game.Play("r");
			Assert.Equal("0,2", At(0));
		}
	}

	[Fact]
	public void BarriersStopMovesAcrossTheirAxisAndCountAsFloor()
	{
		using (TestGame game = new TestGame(testMode: true))
		{
			game.Do("input InputSelectStage 18");
			game.Play("dlu");
			// BH at row 0, column 0 stops the move up into it.
			Assert.Equal("1,0", At(0));
			game.Play("rdr");
			// BV at row 2, column 3 stops the move right into it.
			Assert.Equal("2,2", At(0));
			game.Play("dru");
			// Up through the BV; left through the BH at column 2 onto the one at column 0.
			Assert.Equal("0,3", At(0));
			Assert.Equal("S", Tile(2, 3));
			game.Play("l");
			Assert.Equal("0,0", At(0));
			Assert.Equal(GameManager.Instance.currentStage.qtyEmptyFloor + 1, GameManager.Instance.qtyEmptyFloorStepped);
		}
	}
}
