// Start, and save and reload, through the scene as the start program joins it.
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartOpensTheMainMenuAndSavesTheFirstRunValues()
	{
		using (TestGame game = new TestGame())
		{
			string look = game.Look();
			Assert.Contains("[ScreenMainMenu]", look);
			Assert.DoesNotContain("[ScreenChapterSelect]", look);
			// The loading widget has faded out fully within the 3-second run of TestGame.Start.
			Assert.Equal(0f, ScreenManager.Instance.widgetLoading.alpha);
			Assert.Equal("MusicMenuLoop", SoundManager.CurrentClip.name);
			// First-run values: the starting coins, one solution, chapter 1 open and skin 0 owned.
			Assert.Equal(StoreManager.startCoins, ES2.Load<int>("m"));
			Assert.Equal(1, ES2.Load<int>("s"));
			Assert.True(ES2.Load<bool>("Chapter1"));
			Assert.True(ES2.Load<bool>("Skin0"));
			Assert.Equal("English", Localization.language);

			// Escape on the main menu quits.
			game.Do("key escape");
			Assert.True(Engine.HasQuit);
		}
	}

	[Fact]
	public void SecondStartReadsTheSaveBackWithoutTheFirstRunValues()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("tap ButtonMusic");
			Assert.False(ES2.Load<bool>("Music"));
			// Started again on the same folder, the off setting is read back from the save.
			game.Start();
			Assert.False(SaveManager.Instance.Music);
			Assert.Contains("labelMusic: Music: off", game.Look());
			// Start clears the log, so this shows no achievement is pushed on the second run.
			Assert.DoesNotContain("Social: achievement", game.Log.ToString());
		}
	}

	[Fact]
	public void APortugueseStartShowsThePortugueseTexts()
	{
		using (TestGame game = new TestGame())
		{
			// The language given to Start picks the texts shown.
			game.Start(language: SystemLanguage.Portuguese);
			Assert.Contains("labelMusic: Música: ligada", game.Look());
		}
	}
}
