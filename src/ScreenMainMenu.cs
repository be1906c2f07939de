using DG.Tweening;
using UnityEngine;

public class ScreenMainMenu : MonoBehaviour, IScreen
{
	public Transform content;
	public UILabel labelMusic;
	public UILabel labelSound;

	public void Show()
	{
		UpdateToggles();

		// Slides in from the left; Hide slides it back out the same way.
		content.SetLocalPositionX(-600f);
		gameObject.SetActive(true);

		ScreenManager.Instance.Animating = true;
		content.DOLocalMoveX(0f, 0.3f).SetEase(Ease.OutBack).OnComplete(EndShow);
	}

	public void Hide()
	{
		ScreenManager.Instance.Animating = true;
		content.DOLocalMoveX(-600f, 0.3f).SetEase(Ease.InBack).OnComplete(EndHide);
	}

	public void Back()
	{
		if (!ScreenManager.Instance.Animating)
		{
			Application.Quit();
		}
	}

	private void EndShow()
	{
		ScreenManager.Instance.Animating = false;
	}

	private void EndHide()
	{
		ScreenManager.Instance.Animating = false;
		gameObject.SetActive(false);
	}

	// Called by ScreenManager one second after start. Every start signs in; the first
	// successful sign-in pushes the progress made so far (once, see CheckFirstSocialLogin).
	public void InitSocialPlatform()
	{
		ES2.Save(true, "TriedLoginSocial");
		SaveManager.Instance.alreadyTriedLoginSocial = true;

		Social.localUser.Authenticate((bool success) =>
		{
			if (success)
			{
				SaveManager.Instance.CheckFirstSocialLogin();
			}
		});
	}

	void UpdateToggles()
	{
		labelMusic.text = Localization.Get(SaveManager.Instance.Music ? "MusicOn" : "MusicOff");
		labelSound.text = Localization.Get(SaveManager.Instance.Sound ? "SoundOn" : "SoundOff");
	}

	public void ButtonPlay()
	{
		if (!ScreenManager.Instance.Animating)
		{
			ScreenManager.Instance.Show(ScreenManager.Instance.screenChapterSelect);
		}
	}

	public void ButtonWorkshop()
	{
		if (!ScreenManager.Instance.Animating)
		{
			ScreenManager.Instance.screenWorkshop.fromChapterSelect = false;
			ScreenManager.Instance.screenWorkshop.fromMainMenu = true;
			ScreenManager.Instance.screenWorkshop.ResetWorkshopScreen();
			ScreenManager.Instance.Show(ScreenManager.Instance.screenWorkshop);
		}
	}

	public void ButtonCustomize()
	{
		if (!ScreenManager.Instance.Animating)
		{
			ScreenManager.Instance.Show(ScreenManager.Instance.screenCustomize);
		}
	}

	// About closes itself with ScreenManager.Hide, so it is opened over the menu.
	public void ButtonAbout()
	{
		if (!ScreenManager.Instance.Animating)
		{
			ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenAbout);
		}
	}

	// The setters save the choice and set the sound manager's volumes.
	public void ButtonMusic()
	{
		SaveManager.Instance.Music = !SaveManager.Instance.Music;

		// Music that was off at start never began playing, so it starts here.
		AudioSource source = SoundManager.GetCurrentAudioSource();
		if (SaveManager.Instance.Music && (source == null || source.clip == null))
		{
			SoundManager.Play(AudioFiles.Instance.musicMenuLoop, true, null);
		}

		UpdateToggles();
	}

	public void ButtonSound()
	{
		SaveManager.Instance.Sound = !SaveManager.Instance.Sound;
		UpdateToggles();
	}
}
