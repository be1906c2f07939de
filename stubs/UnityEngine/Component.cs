// Stand-in for the Unity engine's Component, Behaviour, MonoBehaviour and Transform (plain, for building and running without Unity).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal Engine.Messages messages;
		internal bool awoken, live, started, doomed;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;

		/// Setting it calls OnEnable/OnDisable when the object is active.
		public bool enabled
		{
			get { return enabledField; }
			set { if (enabledField == value) return; enabledField = value; Engine.Refresh(this); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }

		public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		/// Starts the named method (any visibility, no parameter or one) as a coroutine.
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.FindMethod(GetType(), methodName);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Engine.Log("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var routine = (IEnumerator)Engine.Call(this, m, m.GetParameters().Length == 0 ? null : new[] { value });
			return routine == null ? null : Engine.StartCoroutine(this, routine);
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentField;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		/// Keeps the local values.
		public Transform parent { get { return parentField; } set { SetParent(value); } }

		public void SetParent(Transform p) { SetParent(p, true); }

		/// Keeps the local values either way (no rotation or scale in world space here).
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentField) return;
			bool was = gameObject.activeInHierarchy;
			Attach(p);
			if (was != gameObject.activeInHierarchy) Engine.ActivationChanged(gameObject);
		}

		// Re-parents without lifecycle messages.
		internal void Attach(Transform p)
		{
			if (parentField != null) parentField.children.Remove(this);
			parentField = p;
			if (p != null) p.children.Add(this);
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		/// A direct child by name, or a path "a/b".
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.children) if (c.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
