// Stand-in for the phone's share sheet (plain: prints what would be shared).
using UnityEngine;

public static class NativeShare
{
	public static void Share(string text, string imagePath)
	{
		Engine.Log("Share: " + text + " [" + imagePath + "]");
	}
}
