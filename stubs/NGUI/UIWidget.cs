// Stand-in for NGUI's widgets and panels (UIRect, UIWidget, UISprite, UILabel, UIPanel, UIAtlas, UIScrollView).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public Transform cachedTransform { get { return transform; } }
}

public class UIWidget : UIRect
{
	public enum Pivot { Top, Left, Right, Bottom }

	protected Color mColor = Color.white;

	/// <summary>
	/// This only stores the colour, while NGUI also marks the widget to be redrawn.
	/// </summary>
	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha
	{
		get { return mColor.a; }
		set { mColor = new Color(mColor.r, mColor.g, mColor.b, value); }
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
	public UIAtlas atlas;
}

public class UILabel : UIWidget
{
	string mText = "";

	public string text { get { return mText; } set { mText = value; } }
}

public class UIPanel : UIRect
{
}

public class UIAtlas : MonoBehaviour
{
}

public class UIScrollView : MonoBehaviour
{
	public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }
}
