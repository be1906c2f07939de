// Stand-in for NGUI's event delegates, buttons and inputs (EventDelegate, UIButtonColor, UIButton, UIInput).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	// Calls the named method (public or private, no arguments) on the target.
	public bool Execute()
	{
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			// Only methods that take no arguments are found here, while NGUI's EventDelegate can
			// also call methods that take parameters.
			MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (method == null) continue;
			((Action)Delegate.CreateDelegate(typeof(Action), target, method))();
			return true;
		}
		Debug.LogError("Could not find method '" + methodName + "' on " + target.GetType());
		return false;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray()) del.Execute();
	}
}

public class UIButtonColor : MonoBehaviour
{
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	Color mDefaultColor;
	bool mInitDone;
	bool mIsEnabled = true;

	public Color defaultColor
	{
		get { Init(); return mDefaultColor; }
		set { Init(); mDefaultColor = value; UpdateColor(true); }
	}

	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set { mIsEnabled = value; UpdateColor(true); }
	}

	void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		UIWidget widget = GetComponent<UIWidget>();
		mDefaultColor = widget != null ? widget.color : Color.white;
	}

	// Shows the colour of the current state (normal or disabled) on the button's widget.
	public void UpdateColor(bool instant)
	{
		Init();
		UIWidget widget = GetComponent<UIWidget>();
		// The colour changes at once and is never the hover or pressed colour, and instant is
		// ignored, while NGUI tweens between state colours unless instant is true.
		if (widget != null) widget.color = mIsEnabled ? mDefaultColor : disabledColor;
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	// NGUI message sent on a tap.
	protected virtual void OnClick()
	{
		if (!isEnabled) return;
		UIButton previous = current;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = previous; }
	}
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	string mValue = "";

	public string value
	{
		get { return mValue; }
		set { mValue = value ?? ""; if (label != null) label.text = mValue; }
	}

	public void Submit()
	{
		UIInput previous = current;
		current = this;
		try { EventDelegate.Execute(onSubmit); }
		finally { current = previous; }
	}
}
