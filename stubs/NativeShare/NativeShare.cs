// Stand-in for the phone's share sheet (plain: prints what would be shared).
using UnityEngine;

public static class NativeShare
{
	public static string LastText { get; private set; }
	public static string LastImagePath { get; private set; }

	public static void Share(string text, string imagePath)
	{
		LastText = text;
		LastImagePath = imagePath;
		Engine.Log("Share: " + text + " [" + imagePath + "]");
	}
}
