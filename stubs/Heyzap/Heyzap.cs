// Stand-in for the Heyzap ads SDK (plain: a fetch with a connection makes one video available; showing it completes at once).
using System.Collections.Generic;

public class HeyzapAds
{
	public const int FLAG_DISABLE_AUTOMATIC_FETCHING = 1;
	public const int AMAZON = 4;

	public static void start(string publisherID, int options) { }

	// No ad is ever on screen to close with the back button.
	public static bool onBackPressed() { return false; }
}

public class HZIncentivizedAd
{
	public delegate void AdDisplayListener(string adState, string adTag);

	static AdDisplayListener listener;
	static readonly HashSet<string> available = new HashSet<string>();

	public static void setDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }

	// Without a connection no video comes.
	public static void fetch(string tag)
	{
		if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
		{
			Tell("fetch_failed", tag);
			return;
		}
		available.Add(tag);
		Tell("available", tag);
	}

	public static bool isAvailable(string tag) { return available.Contains(tag); }

	public static void show(string tag)
	{
		if (!available.Remove(tag))
		{
			Tell("failed", tag);
			return;
		}
		Tell("show", tag);
		Tell("incentivized_result_complete", tag);
		Tell("hide", tag);
	}

	static void Tell(string state, string tag)
	{
		if (listener != null)
			listener(state, tag);
	}
}
