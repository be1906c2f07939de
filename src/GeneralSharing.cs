using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Shares a picture of a stage with its code. The caller lays the stage out in ScreenshotContent
/// and hides its own screens first; the screens come back once the picture is handed over.
/// </summary>
public class GeneralSharing : MonoBehaviour
{
	public enum ShareType
	{
		Level,
		CompletedLevel
	}

	/// <summary>
	/// Set by the caller; empty for campaign stages, which are named "chapter-stage" instead.
	/// </summary>
	public string shareCode;

	private static GeneralSharing instance;

	public static GeneralSharing Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType<GeneralSharing>();
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	public void OnMediaSharingClick(ShareType shareType)
	{
		StartCoroutine(TakeScreenshotAndShare(shareType));
	}

	private IEnumerator TakeScreenshotAndShare(ShareType shareType)
	{
		// The preview is drawn by the end of this frame.
		yield return new WaitForEndOfFrame();

		string path = Path.Combine(Application.persistentDataPath, "share.png");
		Application.CaptureScreenshot(path);

		// The picture is written a frame later.
		yield return null;

		string code = string.IsNullOrEmpty(shareCode) ? ScreenManager.Instance.screenshotContent.labelStage.text : shareCode;
		NativeShare.Share(string.Format(Localization.Get("ShareText"), code), path);

		if (shareType == ShareType.CompletedLevel)
		{
			ScreenManager.Instance.screenLevelComplete.EndScreenshot();
		}
		else
		{
			ScreenManager.Instance.screenWorkshop.EndScreenshot();
		}
	}
}
