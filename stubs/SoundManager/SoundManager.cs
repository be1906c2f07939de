// Stand-in for the "SoundManager Pro" plug-in's static API (plain: keeps the music and volumes, prints what it plays; nothing is heard, so cross-fades and pauses do nothing).
using UnityEngine;

public delegate void SongCallBack();

public enum SoundDuckingSetting { DoNotDuck }

public static class SoundManager
{
	static AudioSource source;
	static float musicVolume = 1f, sfxVolume = 1f;

	// Read-only state for tests. The music source dies with the scene (engine Reset), and its clip with it.
	public static AudioClip CurrentClip { get { return source == null ? null : source.clip; } }
	public static float MusicVolume { get { return musicVolume; } }
	public static float SFXVolume { get { return sfxVolume; } }

	public static AudioSource GetCurrentAudioSource()
	{
		return source;
	}

	public static void Play(AudioClip clip)
	{
		Play(clip, true, null);
	}

	// The source's time runs with game time; the song never ends here, so runOnEndFunction is not called.
	public static void Play(AudioClip clip, bool repeat, SongCallBack runOnEndFunction)
	{
		if (source == null)
			source = new GameObject("SoundManager").AddComponent<AudioSource>();
		source.clip = clip;
		source.time = 0f;
		source.Play();
		Engine.Log("Music: " + (clip != null ? clip.name : "none"));
	}

	public static void PlaySFX(string clipName, bool looping = false, float delay = 0f, float volume = float.MaxValue, float pitch = float.MaxValue, Vector3 location = default(Vector3), SongCallBack runOnEndFunction = null, SoundDuckingSetting duckingSetting = SoundDuckingSetting.DoNotDuck, float duckVolume = 0f, float duckPitch = 1f)
	{
		if (sfxVolume > 0f)
			Engine.Log("SFX: " + clipName);
	}

	public static void SetCrossDuration(float duration) { }
	public static void SetVolumeMusic(float volume) { musicVolume = volume; }
	public static void SetVolumeSFX(float volume) { sfxVolume = volume; }
	public static void Pause() { }
	public static void UnPause() { }
}
