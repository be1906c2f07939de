// About, settings and theme, share, social sign-in and test mode through the scene as the start
// program joins it.
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MiscTests
{
	/// <summary>
	/// Counts non-overlapping matches in the log; Regex.Escape makes '.', '/' and similar
	/// characters match literally, so a URL prefix can be counted, and since TestGame.Start clears
	/// the log, counts cover only the current run.
	/// </summary>
	static int Count(TestGame game, string text)
	{
		return Regex.Matches(game.Log.ToString(), Regex.Escape(text)).Count;
	}

	static void PlayStageOneOne(TestGame game)
	{
		// Solves stage 1-1 by swipes instead of keys (right, down, left) and waits 3 seconds so
		// the level complete screen has time to appear.
		game.Do("tap ButtonPlay", "tap ButtonChapter", "tap ButtonStage", "swipe right", "swipe down", "swipe left", "wait 3");
	}

	[Fact]
	public void AboutOpensUnlocksItsSkinPrintsItsLinksAndCloses()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("tap ButtonAbout");
			string look = game.Look();
			Assert.Contains("[ScreenAbout]", look);
			Assert.Contains("labelNotification: New skin unlocked: Scholar!", look);
			// The unlock is saved under "Skin" plus the About skin's id, so it survives a restart.
			Assert.True(ES2.Load<bool>("Skin" + StoreManager.skinAbout));

			game.Do("tap ButtonMusic", "tap ButtonSound1", "tap ButtonSound2");
			// The three buttons tapped on the About screen each log one OpenURL line with that
			// prefix; all three must have gone out.
			Assert.Equal(3, Count(game, "OpenURL: http://www."));
			game.Do("tap ButtonBack");
			look = game.Look();
			Assert.DoesNotContain("[ScreenAbout]", look);
			Assert.Contains("[ScreenMainMenu]", look);
		}
	}

	[Fact]
	public void MusicSoundAndTheHalloweenThemeAreAppliedAndSaved()
	{
		using (TestGame game = new TestGame())
		{
			// Both are switched off on the main menu and saved before the restart below.
			game.Do("tap ButtonMusic", "tap ButtonSound");
			// A new program starts with the stand-ins' full volumes.
			SoundManager.SetVolumeMusic(1f);
			SoundManager.SetVolumeSFX(1f);
			NGUITools.soundVolume = 1f;
			// TestGame.Start rebuilds the scene on the same save folder, so the off settings must
			// come back from the save and override the full volumes set just above, for music,
			// effects and the UI sound alike.
			game.Start();
			Assert.Contains("labelMusic: Music: off", game.Look());
			Assert.Contains("labelSound: Sound: off", game.Look());
			Assert.Equal(0f, SoundManager.MusicVolume);
			Assert.Equal(0f, SoundManager.SFXVolume);
			Assert.Equal(0f, NGUITools.soundVolume);
			// Switching both on again gives full volume back and saves Music as true.
			game.Do("tap ButtonMusic", "tap ButtonSound");
			Assert.Equal(1f, SoundManager.SFXVolume);
			Assert.True(ES2.Load<bool>("Music"));

			// The theme is switched from within stage 1-1; it changes the floor sprites, the
			// background, the dialog colour and shows an extra object, and is saved at once.
			game.Do("tap ButtonPlay", "tap ButtonChapter", "tap ButtonStage", "tap ButtonDev", "tap ButtonHalloween");
			StageManager stages = StageManager.Instance;
			ScreenIngame ingame = ScreenManager.Instance.screenIngame;
			Assert.True(stages.halloweenActive);
			Assert.True(ES2.Load<bool>("HalloweenActive"));
			// One floor of the stage, at [1, 0], stands for all of them: its sprite name flips
			// between "FloorHalloween" and "Floor".
			Assert.Equal("FloorHalloween", stages.currentStage.stageFloorsInfo[1, 0].themeSelector.sprite.spriteName);
			Assert.Equal(stages.halloweenBackgroundColor, stages.spriteBackground.color);
			Assert.Equal(ingame.colorDialogHalloween, ingame.spriteDialog.color);
			Assert.True(ingame.halloweenEinstein.activeSelf);

			// A second tap switches the theme off and puts every checked sprite and colour back.
			game.Do("tap ButtonHalloween");
			Assert.False(ES2.Load<bool>("HalloweenActive"));
			Assert.Equal("Floor", stages.currentStage.stageFloorsInfo[1, 0].themeSelector.sprite.spriteName);
			Assert.Equal(stages.normalBackgroundColor, stages.spriteBackground.color);
			Assert.Equal(ingame.colorDialogNormal, ingame.spriteDialog.color);
		}
	}

	[Fact]
	public void ShareACompletedStageAndAMyLevelThenTheScreensComeBack()
	{
		using (TestGame game = new TestGame())
		{
			PlayStageOneOne(game);
			// Sharing writes share.png into persistentDataPath and logs the message with that
			// path; afterwards the screenshot content is hidden again and both screens are still
			// open.
			game.Do("tap ButtonShare");
			string picture = Path.Combine(Application.persistentDataPath, "share.png");
			Assert.Contains("Share: Can you solve level 1-1? [" + picture + "]", game.Log.ToString());
			Assert.True(File.Exists(picture));
			Assert.Contains("[ScreenLevelComplete]", game.Look());
			Assert.Contains("[ScreenIngame]", game.Look());
			Assert.False(ScreenManager.Instance.screenshotContent.gameObject.activeSelf);

			// A 2x2 level with a player, an inverted one and a barrier, saved from the workshop, shared twice.
			game.Do("tap ButtonMenu", "tap ButtonBack", "tap ButtonBack", "tap ButtonWorkshop", "tap ButtonWidthMinus", "tap ButtonWidthMinus",
				"tap ButtonHeightMinus", "tap ButtonHeightMinus", "tap ButtonSelectFloor 2", "tap ButtonFloorWorkshop(Clone) 1",
				"tap ButtonSelectFloor 3", "tap ButtonFloorWorkshop(Clone) 4", "tap ButtonSelectFloor 10", "tap ButtonFloorWorkshop(Clone) 2",
				"tap ButtonTest", "swipe right", "wait 2", "tap ButtonYes", "tap ButtonOk", "tap ButtonMyLevels", "tap ButtonShareMyLevel",
				"tap ButtonShareMyLevel");
			// The code is read from the first saved level, so the message is checked against
			// whatever code the server gave it.
			string code = SaveManager.Instance.myStages[0].shareCode;
			Assert.Contains("Share: Can you solve level " + code + "? [", game.Log.ToString());
			ScreenshotContent shot = ScreenManager.Instance.screenshotContent;
			Assert.Single(shot.questionMarkPlayers);
			Assert.False(shot.questionMarkPlayers[0].activeSelf);
			// The true argument also counts inactive children, so both players of the level are
			// found in the screenshot, plus exactly one barrier tile by name.
			Assert.Equal(2, shot.stageParentPosition.GetComponentsInChildren<Player>(true).Length);
			Assert.Single(shot.stageParentPosition.GetComponentsInChildren<ThemeSelector>(true), t => t.name.StartsWith("AxisBarrier"));
			Assert.False(shot.gameObject.activeSelf);
			Assert.Contains("labelStageShareCode: " + code, game.Look());
		}
	}

	[Fact]
	public void FirstStartSignsInAndPushesTheProgress()
	{
		using (TestGame game = new TestGame())
		{
			// The first start signs in, pushes a score of 0 and saves both sign-in flags.
			Assert.True(Social.localUser.authenticated);
			Assert.Contains("Social: score CgkIyu7gkJEYEAIQAg 0", game.Log.ToString());
			Assert.True(ES2.Load<bool>("SocialLogin2"));
			Assert.True(ES2.Load<bool>("TriedLoginSocial"));
		}
	}

	[Fact]
	public void TestModeOpensInGameAndCompletingRecordsNothing()
	{
		// TestGame(true) starts in test mode, which opens straight in game on stage 1 with stage
		// stepping and theme buttons.
		using (TestGame game = new TestGame(true))
		{
			string look = game.Look();
			Assert.Contains("[ScreenIngame]", look);
			Assert.Contains("ButtonNext ButtonPrevious ButtonHalloween", look);
			Assert.Equal(1, StageManager.Instance.currentStage.id);

			// Typing 5 selects stage 5; Next goes to 6 and Previous back to 5.
			game.Do("input InputSelectStage 5", "tap ButtonNext");
			Assert.Equal(6, StageManager.Instance.currentStage.id);
			game.Do("tap ButtonPrevious");
			Assert.Equal(5, StageManager.Instance.currentStage.id);
			Assert.Contains("labelStageId: 5", game.Look());
			bool halloween = StageManager.Instance.halloweenActive;
			game.Do("tap ButtonHalloween");
			Assert.NotEqual(halloween, StageManager.Instance.halloweenActive);

			game.Do("input InputSelectStage 1");
			// The save file is read before playing and compared after, so completing a stage in
			// test mode must leave its text unchanged.
			string save = File.ReadAllText(Path.Combine(Application.persistentDataPath, "save.es2"));
			game.Do("swipe right", "swipe down", "swipe left", "wait 2");
			// Stepping every empty floor shows the stage was finished, yet no level complete
			// screen follows.
			Assert.True(GameManager.Instance.qtyEmptyFloorStepped >= GameManager.Instance.currentStage.qtyEmptyFloor);
			Assert.Equal(save, File.ReadAllText(Path.Combine(Application.persistentDataPath, "save.es2")));
			Assert.DoesNotContain("[ScreenLevelComplete]", game.Look());
		}
	}

	[Fact]
	public void TheAboutSkinAndTheSocialPushComeOnlyOnce()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("tap ButtonAbout", "tap ButtonBack", "tap ButtonAbout");
			Assert.DoesNotContain("labelNotification", game.Look());
			// The skin unlock is logged once across both visits, and the second visit shows no
			// notification.
			Assert.Equal(1, Count(game, "Character/Unlocked/" + StoreManager.skinAbout));

			game.Do("tap ButtonBack");
			PlayStageOneOne(game);
			// Start clears the log, so any score line would have to come from this second run;
			// only the sign-in appears.
			game.Start();
			Assert.Contains("Social: signed in", game.Log.ToString());
			Assert.DoesNotContain("Social: score", game.Log.ToString());
		}
	}

	[Fact]
	public void TheTypedStageNumberIsClampedToTheStages()
	{
		using (TestGame game = new TestGame(true))
		{
			int last = StageManager.Instance.stagesList.Count;
			// stagesList.Count is the last stage's id; one past it clamps to the last, and Next
			// stays there.
			game.Do("input InputSelectStage " + (last + 1));
			Assert.Equal(last, StageManager.Instance.currentStage.id);
			game.Do("tap ButtonNext");
			Assert.Equal(last, StageManager.Instance.currentStage.id);
			// 0 clamps to 1; typing 3 and then -2 also ends on 1, since the last value typed wins.
			game.Do("input InputSelectStage 0");
			Assert.Equal(1, StageManager.Instance.currentStage.id);
			game.Do("input InputSelectStage 3", "input InputSelectStage -2");
			Assert.Equal(1, StageManager.Instance.currentStage.id);
			game.Do("tap ButtonPrevious");
			Assert.Equal(1, StageManager.Instance.currentStage.id);
		}
	}
}
