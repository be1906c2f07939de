using UnityEngine;

/// <summary>
/// Changes one axis of a local position and keeps the others.
/// </summary>
public static class TransformExtensions
{
	public static void SetLocalPositionX(this Transform t, float x)
	{
		Vector3 position = t.localPosition;
		position.x = x;
		t.localPosition = position;
	}

	public static void SetLocalPositionY(this Transform t, float y)
	{
		Vector3 position = t.localPosition;
		position.y = y;
		t.localPosition = position;
	}

	/// <summary>
	/// The local position moved by y on the y axis, e.g. for a button pressed down and let go.
	/// </summary>
	public static Vector3 GetLocalPositionCustomY(this Transform t, float y)
	{
		Vector3 position = t.localPosition;
		position.y += y;
		return position;
	}
}
