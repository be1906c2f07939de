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

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static GameObject AddChild(GameObject parent)
	{
		return Place(parent, new GameObject("GameObject"));
	}

	// An instance of the prefab under the parent.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		return Place(parent, Object.Instantiate(prefab));
	}

	// Under the parent, at its local origin with scale 1.
	static GameObject Place(GameObject parent, GameObject go)
	{
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}
}
