using UnityEngine;

/// <summary>
/// Switches a tile's sprite between its normal and Halloween looks.
/// </summary>
public class ThemeSelector : MonoBehaviour
{
	public UISprite sprite;
	public string normalSprite;
	public string halloweenSprite;

	public void ApplyNormalTheme()
	{
		sprite.spriteName = normalSprite;
	}

	public void ApplyHalloweenTheme()
	{
		sprite.spriteName = halloweenSprite;
	}
}
