// Stand-in for NGUI's widgets and panels (UIRect, UIWidget, UISprite, UILabel, UIPanel, UIAtlas, UIScrollView).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
	public Transform cachedTransform { get { return transform; } }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	protected Color mColor = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;
	public Pivot pivot = Pivot.Center;

	public Color color { get { return mColor; } set { mColor = value; } }

	public override float alpha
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
	float mAlpha = 1f;
	public int depth;

	public override float alpha { get { return mAlpha; } set { mAlpha = value; } }
}

public class UIAtlas : MonoBehaviour
{
}

public class UIScrollView : MonoBehaviour
{
	public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }
}
