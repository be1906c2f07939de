using UnityEngine;

/// <summary>
/// Starts a ServerManager coroutine by name when the device has a connection; otherwise closes
/// the loading popup and tells the player.
/// </summary>
public class InternetChecker : MonoBehaviour
{
	private static InternetChecker instance;

	public static InternetChecker Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType<InternetChecker>();
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// parameters is null for the coroutines that take none (GetTop10, GetRandom).
	/// </summary>
	public void CheckInternetAndExecuteOnServer(string methodName, string[] parameters)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			if (ScreenManager.Instance.openScreens.Contains(ScreenPopup.Instance))
			{
				ScreenManager.Instance.Hide(ScreenPopup.Instance);
			}
			PopupDalrimex.Instance.ShowPopupOk("NoConnection");
		}
		else if (parameters == null)
		{
			ServerManager.Instance.StartCoroutine(methodName);
		}
		else
		{
			ServerManager.Instance.StartCoroutine(methodName, parameters);
		}
	}
}
