// Stand-in for NGUI's event delegates, buttons, inputs and toggles (EventDelegate, UIButtonColor, UIButton, UIInput, UIToggle).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	Callback mCall;

	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }
	public EventDelegate(Callback call) { mCall = call; }

	// Calls the named method (public or private, no arguments) on the target.
	public bool Execute()
	{
		if (mCall != null) { mCall(); return true; }
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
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

	public static EventDelegate Add(List<EventDelegate> list, EventDelegate del) { list.Add(del); return del; }
	public static EventDelegate Add(List<EventDelegate> list, Callback call) { return Add(list, new EventDelegate(call)); }
	public static EventDelegate Add(List<EventDelegate> list, MonoBehaviour target, string methodName) { return Add(list, new EventDelegate(target, methodName)); }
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

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			UIToggle previous = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = previous; }
		}
	}

	void OnClick() { if (enabled) value = !value; }
}
