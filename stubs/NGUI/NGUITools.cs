// Stand-in for NGUI's NGUITools helpers.
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume = 1f;

	// The component on the object itself or on its nearest parent that has one.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go == null ? null : FindInParents<T>(go.transform);
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	// NGUI rebuilds the widgets' parent panels here; nothing to rebuild in the stand-in.
	public static void MarkParentAsChanged(GameObject go)
	{
	}
}
