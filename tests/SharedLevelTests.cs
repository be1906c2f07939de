// Top 10, random levels, search by share code and votes through the scene as the start program
// joins it, against levels seeded on the stages-server stand-in.
using UnityEngine;
using Xunit;

public class SharedLevelTests
{
	// Ids from 1000 on: share codes 000RS, 000RT, 000RU.
	static void Seed(TestGame game)
	{
		// Each level is given as size, rows and tiles, then its solution; the second holds an
		// unknown tile code and is the one flagged invalid further down.
		game.Server.AddStage("2x2/PN E,E E", "rdl");
		game.Server.AddStage("2x1/PN X", "r");
		game.Server.AddStage("2x1/E PN", "l");
	}

	static int Count(string text, string part)
	{
		// Split gives one more piece than there are matches: "a,b,c" split on "," gives 3 pieces,
		// so 2.
		return text.Split(part).Length - 1;
	}

	[Fact]
	public void Top10ListsPlaysAndCrownsSkippingInvalidLevels()
	{
		using (TestGame game = new TestGame())
		{
			Seed(game);
			game.Do("tap ButtonWorkshop", "tap ButtonTop10");
			string look = game.Look();
			Assert.Contains("labelStageName: #1\n  labelStageShareCode: 000RS\n  labelLikes: 0\n  labelDislikes: 0", look.Replace("\r", ""));
			Assert.Contains("labelStageName: #3\n  labelStageShareCode: 000RU", look.Replace("\r", ""));
			// Before anything is played, all three levels show as new and none has a crown.
			Assert.Equal(3, Count(look, "labelNew: new"));
			Assert.Equal(0, Count(look, "labelCrown"));

			// A level with an unknown tile code is flagged and offers the update.
			Assert.True(SaveManager.Instance.top10Stages[1].isInvalid);
			// Button 2 is the invalid level at index 1; instead of playing it offers the game
			// update.
			game.Do("tap ButtonPlayTop10 2");
			Assert.True(game.Shows("UpdateYourGame"));
			game.Do("tap ButtonNo", "tap ButtonPlayTop10 1");
			Assert.Equal(GameManager.StageType.Top10, GameManager.Instance.currentStageType);
			game.Play("rdl");
			// Solving a Top 10 level crowns its button.
			Assert.True(ScreenManager.Instance.screenWorkshop.currentButtonTop10.crown.activeSelf);
			// Next skips the invalid level.
			game.Do("tap ButtonNext");
			Assert.Contains("labelCode: 000RU", game.Look());
			game.Play("l");
			game.Do("tap ButtonNext");
			look = game.Look();
			// Levels 1 and 3 are solved and crowned; only the invalid level 2 is still new.
			Assert.Equal(2, Count(look, "labelCrown: crown"));
			Assert.Equal(1, Count(look, "labelNew: new"));

			// A second visit lists each level once.
			game.Do("tap ButtonBack", "tap ButtonTop10");
			// Exactly three entries, so reopening the list does not append it a second time.
			Assert.Equal(3, Count(game.Look(), "labelStageName: #"));
		}
	}

	[Fact]
	public void TenRandomLevelsInARowUnlockTheSkinAndBackResetsTheCount()
	{
		using (TestGame game = new TestGame())
		{
			Seed(game);
			game.Do("tap ButtonWorkshop", "tap ButtonRandom");
			// The invalid one is dropped.
			Assert.Equal(2, SaveManager.Instance.randomStages.Count);
			Assert.DoesNotContain(SaveManager.Instance.randomStages, s => s.id == 1001);
			// Thirteen solves: three before Back resets the count, then ten more; the skin unlocks
			// only on the last one (i == 12), the tenth in a row since the reset.
			for (int i = 0; i < 13; i++)
			{
				Assert.Equal(GameManager.StageType.Random, GameManager.Instance.currentStageType);
				// "rdl" solves the 2x2 level, "l" the other; a blocked move does nothing.
				game.Play(StageManager.Instance.currentStageOriginal.id == 1000 ? "rdl" : "l");
				Assert.Equal(i == 12, StageManager.Instance.playerSkins[StoreManager.skinRandomLevels].unlocked);
				game.Do("tap ButtonNext");
				if (i == 2)
				{
					// Three done, then Back: the next ten count from zero.
					game.Do("tap ButtonBack");
					// Back sets the in-a-row count to zero.
					Assert.Equal(0, SaveManager.Instance.qtyRandomCompleted);
					game.Do("tap ButtonRandom");
				}
			}
			Assert.True(ES2.Load<bool>("Skin" + StoreManager.skinRandomLevels));
		}
	}

	[Fact]
	public void SearchPlaysACodeOrSaysWhyNot()
	{
		using (TestGame game = new TestGame())
		{
			Seed(game);
			// A lower-case code still finds the level, shown as 000RS, so the search ignores case.
			game.Do("tap ButtonWorkshop", "input InputSearch 000rs");
			Assert.Equal(GameManager.StageType.Search, GameManager.Instance.currentStageType);
			Assert.Contains("labelCode: 000RS", game.Look());
			// The 2x2 board has three empty floors, none stepped yet.
			Assert.Contains("board 2x2 (0/3 stepped)", game.Look());
			game.Do("tap ButtonBack", "input InputSearch ZZZZZ");
			Assert.True(game.Shows("StageDontExist"));
			game.Do("tap ButtonOk", "input InputSearch 000RT");
			Assert.True(game.Shows("UpdateYourGame"));
			game.Do("tap ButtonYes");
			// Yes on the update offer opens the store address that SaveManager holds.
			Assert.Contains("OpenURL: " + SaveManager.Instance.storeUrl, game.Log.ToString());
		}
	}

	[Fact]
	public void ALikeCountsOnceAndIsSaved()
	{
		using (TestGame game = new TestGame())
		{
			Seed(game);
			ScreenLevelComplete complete = ScreenManager.Instance.screenLevelComplete;
			game.Do("tap ButtonWorkshop", "input InputSearch 000RS");
			game.Play("rdl");
			Assert.Contains("ButtonLike ButtonDislike", game.Look());
			Assert.Equal("0", complete.labelLikes.text);
			game.Do("tap ButtonLike");
			Assert.Equal("1", complete.labelLikes.text);
			Assert.Contains("labelVoted: " + Localization.Get("Voted"), game.Look());
			Assert.DoesNotContain("ButtonLike", game.Look());
			// The like is saved in the third character of the stage's string under its id key.
			Assert.Equal('1', ES2.Load<string>("Stg1000")[2]);

			// Played again: the server's count, and the voted mark instead of the buttons.
			game.Do("tap ButtonMenu", "input InputSearch 000RS");
			// Searching again reads the likes back from the server: 1.
			Assert.Equal(1, StageManager.Instance.currentStageOriginal.likes);
			game.Play("rdl");
			Assert.True(complete.voted.activeSelf);
			Assert.False(complete.buttonsVote.activeSelf);
		}
	}

	[Fact]
	public void AFailedVoteGivesTheCountsBackAndAllowsAnother()
	{
		using (TestGame game = new TestGame())
		{
			Seed(game);
			ScreenLevelComplete complete = ScreenManager.Instance.screenLevelComplete;
			game.Do("tap ButtonWorkshop", "input InputSearch 000RU");
			game.Play("l");
			// The server is stopped only after the solve, so the vote itself fails: an error, the
			// count stays 0 and the stage is not marked voted.
			game.Server.Stop();
			game.Do("tap ButtonLike");
			Assert.True(game.Shows("VoteError"));
			Assert.Equal("0", complete.labelLikes.text);
			Assert.False(StageManager.Instance.currentStageOriginal.Voted);

			// Restarted on the same port as serverOverride, so the game's server address still
			// works for the second vote.
			game.Server.Start(new System.Uri(WWW.serverOverride).Port);
			game.Do("tap ButtonOk", "tap ButtonDislike");
			Assert.Equal("1", complete.labelDislikes.text);
			Assert.True(StageManager.Instance.currentStageOriginal.Voted);
		}
	}

	[Fact]
	public void AnEmptyServerGivesRetrievingInfoError()
	{
		using (TestGame game = new TestGame())
		{
			// With no seeded levels both Top 10 and Random give the error, and no popup screen is
			// left behind.
			game.Do("tap ButtonWorkshop", "tap ButtonTop10");
			Assert.True(game.Shows("RetrievingInfoError"));
			game.Do("tap ButtonOk", "tap ButtonRandom");
			Assert.True(game.Shows("RetrievingInfoError"));
			Assert.DoesNotContain("[ScreenPopup]", game.Look());
		}
	}
}
