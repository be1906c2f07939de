// Stand-in for NGUI's grid and centring helpers (UIGrid, UICenterOnChild, UICenterOnClick).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive;

	// Lays the children out in a row (x = i * cellWidth) or a column (y = -i * cellHeight).
	public void Reposition()
	{
		Transform t = transform;
		int index = 0;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (hideInactive && !child.gameObject.activeSelf) continue;
			float z = child.localPosition.z;
			child.localPosition = arrangement == Arrangement.Vertical
				? new Vector3(0f, -index * cellHeight, z)
				: new Vector3(index * cellWidth, 0f, z);
			index++;
		}
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	GameObject mCenteredObject;
	bool mStarted;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void Start() { mStarted = true; Recenter(); }

	void OnEnable() { if (mStarted) Recenter(); }

	// The transform that scrolls: the scroll view's panel, else the grid itself.
	Transform Content()
	{
		UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
		UIPanel panel = view != null ? view.panel : null;
		return panel != null ? panel.cachedTransform : transform;
	}

	bool Vertical()
	{
		UIGrid grid = GetComponent<UIGrid>();
		return grid != null && grid.arrangement == UIGrid.Arrangement.Vertical;
	}

	// The child's position in the content's space.
	static Vector3 Offset(Transform target, Transform content)
	{
		Vector3 offset = target.localPosition;
		for (Transform t = target.parent; t != null && t != content; t = t.parent) offset = offset + t.localPosition;
		return offset;
	}

	// Centres the active child nearest to the middle of the view.
	public void Recenter()
	{
		Transform content = Content();
		bool vertical = Vertical();
		Transform closest = null;
		float best = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeInHierarchy) continue;
			Vector3 at = content.localPosition + Offset(child, content);
			float distance = Mathf.Abs(vertical ? at.y : at.x);
			if (distance < best) { best = distance; closest = child; }
		}
		if (closest != null) CenterOn(closest);
	}

	public void CenterOn(Transform target)
	{
		if (target == null) return;
		Transform content = Content();
		Vector3 offset = Offset(target, content);
		Vector3 position = content.localPosition;
		if (Vertical()) position.y = -offset.y; else position.x = -offset.x;
		content.localPosition = position;
		mCenteredObject = target.gameObject;
		if (onCenter != null) onCenter(mCenteredObject);
	}
}

public class UICenterOnClick : MonoBehaviour
{
	// NGUI message sent on a tap: centres this child in the UICenterOnChild above it.
	void OnClick()
	{
		UICenterOnChild center = NGUITools.FindInParents<UICenterOnChild>(gameObject);
		if (center != null && center.enabled) center.CenterOn(transform);
	}
}
