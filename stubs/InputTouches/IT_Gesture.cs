// Stand-in for the InputTouches plug-in's swipe gesture (plain: a swipe is raised by a call with its two points).
using System;
using UnityEngine;

public class SwipeInfo
{
	public Vector2 startPoint;
	public Vector2 endPoint;
	// Degrees, 0 = right, counter-clockwise, 0..360.
	public float angle;

	public SwipeInfo(Vector2 start, Vector2 end)
	{
		startPoint = start;
		endPoint = end;
		angle = (float)(Math.Atan2(end.y - start.y, end.x - start.x) * 180.0 / Math.PI);
		if (angle < 0f)
			angle += 360f;
	}
}

public class IT_Gesture
{
	public delegate void SwipeEndHandler(SwipeInfo sw);

	public static event SwipeEndHandler onSwipeEndE;

	public static void Swipe(Vector2 start, Vector2 end)
	{
		if (onSwipeEndE == null)
			return;
		SwipeInfo sw = new SwipeInfo(start, end);
		foreach (SwipeEndHandler handler in onSwipeEndE.GetInvocationList())
		{
			// A listener destroyed with its scene (engine reset) without unsubscribing is dropped.
			UnityEngine.Object o = handler.Target as UnityEngine.Object;
			if ((object)o != null && o == null)
				onSwipeEndE -= handler;
			else
				handler(sw);
		}
	}
}
