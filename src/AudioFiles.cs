using UnityEngine;

/// <summary>
/// The music clips, and where each loop was left so it resumes from there.
/// </summary>
public class AudioFiles : MonoBehaviour
{
	public AudioClip musicMenuLoop;
	public AudioClip musicGameplayLoop;

	public float musicMenuTime;
	public float musicGameplayTime;

	private static AudioFiles instance;

	public static AudioFiles Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType<AudioFiles>();
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}
}
