using UnityEngine;

/// <summary>
/// A player's look. The templates in StageManager.playerSkins are named with a 14-character
/// prefix, e.g. "Player Skin - 5" (SaveManager.BuySkin logs the name without it); id is the
/// position in that list.
/// </summary>
public class PlayerSkin : MonoBehaviour
{
	public enum FaceExpression
	{
		Normal,
		Blink
	}

	public int id;
	public int price;
	public bool unlocked;
	public bool achievementSkin;

	public UISprite spriteFace;
	public string faceNormal;
	public string faceBlink;

	private Transform _cachedTransform;

	/// <summary>
	/// Read on the list's templates too, which may never be woken, so it is not set in Awake.
	/// </summary>
	public Transform cachedTransform
	{
		get
		{
			if (_cachedTransform == null)
				_cachedTransform = transform;
			return _cachedTransform;
		}
	}

	/// <summary>
	/// A blink closes the eyes for a moment.
	/// </summary>
	public void ChangeFacialExpression(FaceExpression expression)
	{
		if (expression == FaceExpression.Blink)
		{
			spriteFace.spriteName = faceBlink;
			Invoke("OpenEyes", 0.15f);
		}
		else
		{
			spriteFace.spriteName = faceNormal;
		}
	}

	private void OpenEyes()
	{
		ChangeFacialExpression(FaceExpression.Normal);
	}
}
