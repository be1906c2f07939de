// Hints and help in game through the scene as the start program joins it.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a fresh TestGame in its own new save folder and disposes it at the end, so the
/// saved solution count and the SolvePurchased flag start from a first run in every test.
/// </summary>
public class HintTests
{
	/// <summary>
	/// A getter rather than a cached field, so it reads the ingame screen of whichever scene
	/// TestGame.Start built last.
	/// </summary>
	static ScreenIngame Ingame { get { return ScreenManager.Instance.screenIngame; } }

	/// <summary>
	/// Three taps in this order from the main menu reach stage 1-1; TestGame.Do fails the test at
	/// once if any tap finds nothing, so a changed menu path shows up here rather than in a later
	/// assert.
	/// </summary>
	static void PlayFirstStage(TestGame game)
	{
		game.Do("tap ButtonPlay", "tap ButtonChapter", "tap ButtonStage");
	}

	[Fact]
	public void TheFreeFirstSolutionShowsEachStepUntilTheStageIsComplete()
	{
		using (TestGame game = new TestGame())
		{
			PlayFirstStage(game);
			game.Do("tap ButtonSolution");
			Assert.Contains("labelAskSolution: Use a solution?", game.Look());
			game.Do("tap ButtonYesSolution");
			// A first run saves 1 under "s" (see StartTests), so taking the hint here spends it: 1
			// becomes 0, and the stage is marked as bought.
			Assert.Equal(0, ES2.Load<int>("s"));
			Assert.True(StageManager.Instance.currentStageOriginal.SolvePurchased);
			// The arrow names the first move of the solution; each correct key moves it to the
			// next letter.
			Assert.Contains("arrow: right", game.Look());

			// Stage 1's solution is "rdl".
			game.Do("key d");
			Assert.Contains("arrow: down", game.Look());
			// The direction is also checked on the arrow's transform: down is a rotation of 270
			// degrees about z.
			Assert.Equal(270f, Ingame.arrow.localEulerAngles.z);
			game.Do("key s");
			Assert.Contains("arrow: left", game.Look());
			game.Do("key a");
			string look = game.Look();
			Assert.Contains("[ScreenLevelComplete]", look);
			// The last correct move ends the hint: the arrow line leaves the look and
			// solutionActive is cleared along with the stage completing.
			Assert.DoesNotContain("arrow:", look);
			Assert.False(GameManager.Instance.solutionActive);
		}
	}

	[Fact]
	public void AWrongMoveShowsTheMarkRestartStartsAgainAndABoughtHintIsFree()
	{
		using (TestGame game = new TestGame())
		{
			PlayFirstStage(game);
			// TestGame.Play maps r, l, u and d to the keys d, a, w and s, so "key s" is down, the
			// wrong first move when right is expected; the wrong-move mark then replaces the
			// arrow.
			game.Do("tap ButtonSolution", "tap ButtonYesSolution", "key s");
			string look = game.Look();
			Assert.Contains("wrong move", look);
			Assert.DoesNotContain("arrow:", look);

			// Restart clears the mark and puts indexSolution back to 0, so the arrow again shows
			// the first move.
			game.Do("tap ButtonRestart");
			look = game.Look();
			Assert.Contains("arrow: right", look);
			Assert.DoesNotContain("wrong move", look);
			Assert.Equal(0, Ingame.indexSolution);

			// Already bought on this stage: no solution is taken (none is left).
			game.Do("key d", "tap ButtonSolution", "tap ButtonYesSolution");
			look = game.Look();
			// After one correct move the arrow would read down, so seeing right again shows that
			// asking a second time restarts the hint from index 0; with Solutions at 0 no buy
			// popup comes.
			Assert.Contains("arrow: right", look);
			Assert.DoesNotContain("labelBuySolutions", look);
			Assert.Equal(0, SaveManager.Instance.Solutions);
		}
	}

	[Fact]
	public void WithNoSolutionLeftTheBuyPopupSellsThePacksThroughTheBiller()
	{
		using (TestGame game = new TestGame())
		{
			PlayFirstStage(game);
			// The free solution is spent and used on stage 1-1, which is then finished; Next moves
			// on to 1-2 (checked further down), where with no solution left the request opens the
			// buy popup.
			game.Do("tap ButtonSolution", "tap ButtonYesSolution", "key d", "key s", "key a", "tap ButtonNext");
			game.Do("tap ButtonSolution", "tap ButtonYesSolution");
			string look = game.Look();
			Assert.Contains("labelBuySolutions: Get more solutions", look);
			// Replace drops carriage returns so the two-line match holds whatever line ending Look
			// uses; price and quantity must sit on adjacent lines.
			Assert.Contains("labelPrice: $2.99\n  labelQty: 15", look.Replace("\r", ""));
			Assert.DoesNotContain("arrow:", look);

			// Unpaid by default: an error and no solution.
			game.Do("tap ButtonBuySolution 2");
			Assert.Contains("labelMessage: The payment was declined.", game.Look());
			Assert.Equal(0, ES2.Load<int>("s"));
			game.Do("key escape");

			// Set right before the second tap, so that tap's purchase goes through and the saved
			// count rises from 0 to 15.
			Unibiller.SetNextPurchaseSucceeds();
			game.Do("tap ButtonBuySolution 2");
			Assert.Contains("labelMessage: You got 15 solutions!", game.Look());
			Assert.Equal(15, ES2.Load<int>("s"));

			// Back closes the message, then the buy popup; the bought solutions then give the hint.
			game.Do("key escape", "key escape");
			look = game.Look();
			Assert.Contains("labelStage: 1-2", look);
			Assert.DoesNotContain("ButtonBuySolution", look);
			game.Do("tap ButtonSolution", "tap ButtonYesSolution");
			Assert.Contains("arrow: right", game.Look());
			// The hint costs one of the bought solutions: 15 - 1 = 14.
			Assert.Equal(14, ES2.Load<int>("s"));
		}
	}

	[Fact]
	public void TheSixthRestartOfAStageOpensTheHelperWithHelpAndNoThanks()
	{
		using (TestGame game = new TestGame())
		{
			PlayFirstStage(game);
			// Five restarts are not enough; the sixth on the same stage brings the helper up.
			for (int i = 0; i < 5; i++) game.Do("tap ButtonRestart");
			Assert.DoesNotContain("lblNeedHelp", game.Look());
			game.Do("tap ButtonRestart");
			string look = game.Look();
			Assert.Contains("lblNeedHelp: Need help?", look);
			Assert.Contains("ButtonHelp ButtonNoThanks", look);

			// Help asks for the hint; Back closes that popup.
			game.Do("tap ButtonHelp");
			look = game.Look();
			Assert.DoesNotContain("lblNeedHelp", look);
			Assert.Contains("ButtonYesSolution", look);
			game.Do("key escape");
			look = game.Look();
			Assert.DoesNotContain("ButtonYesSolution", look);
			Assert.Contains("labelStage: 1-1", look);
			// Help only opens the hint question; closing it with Back spends nothing, so the first
			// run's single solution is still there.
			Assert.Equal(1, SaveManager.Instance.Solutions);

			// Leaving resets the count; coming back counts as a restart of the same stage.
			game.Do("tap ButtonBack", "tap ButtonStage");
			for (int i = 0; i < 5; i++) game.Do("tap ButtonRestart");
			// Five restarts after coming back make six with the entry, so the helper shows again
			// and is refused this time.
			game.Do("tap ButtonNoThanks");
			look = game.Look();
			Assert.DoesNotContain("lblNeedHelp", look);
			Assert.DoesNotContain("ButtonNoThanks", look);
			// No thanks only closes the helper; the stage stays in play.
			Assert.True(GameManager.Instance.Playing);
		}
	}
}
