/*
 * Credits screen. It sets up and hides itself at the end of its first frame, and slides in through
 * AnimateOpen when shown. Showing it unlocks the about skin if the player does not have it yet.
 * Its link buttons open external pages in the browser.
 */
using System.Collections;
using UnityEngine;

public partial class ScreenAbout : MonoBehaviour, IScreen
{
	public Transform content;
	public Transform topMenu;

	public bool started = false;

	private IEnumerator Start()
	{
		// Waiting for the end of the first frame lets other objects finish their own setup before
		// this screen positions its top menu and deactivates itself; started marks that this setup
		// is done.
		yield return new WaitForEndOfFrame();

		topMenu.SetLocalPositionY(100f);

		gameObject.SetActive(false);

		started = true;
	}

	public void Show()
	{
		// Content is reset to x = 600 before activation, so every opening animation starts from
		// the same point.
		content.SetLocalPositionX(600f);

		gameObject.SetActive(true);
		AnimateOpen();

		// The skin is granted only while still locked, so later visits do not repeat the unlock.
		if (!StageManager.Instance.playerSkins[StoreManager.skinAbout].unlocked)
			StoreManager.Instance.UnlockAchievementSkin(StoreManager.skinAbout, true);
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

	private void EndShow()
	{
		ScreenManager.Instance.Animating = false;
	}

	private void EndHide()
	{
		ScreenManager.Instance.Animating = false;
		gameObject.SetActive(false);
	}

	public void ButtonBack()
	{
		if (!ScreenManager.Instance.Animating)
		{
			ScreenManager.Instance.Hide(this);
		}
	}

	public void ButtonMusic()
	{
		Application.OpenURL("http://www.music-artist.example");
	}

	public void ButtonSound1()
	{
		Application.OpenURL("http://www.freesound.org/people/sound-author/sounds/165491/");
	}

	public void ButtonSound2()
	{
		Application.OpenURL("http://www.creativecommons.org/licenses/by/3.0/");
	}
}
