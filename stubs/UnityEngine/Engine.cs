// Stand-in for the Unity engine's player loop: lifecycle messages, coroutines, Invoke and Destroy (plain, for building and running without Unity).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done, endOfFrame;
		internal int readyFrame;
		internal double readyTime;
		internal Coroutine waitFor, waiter;
	}

	/// Runs the frame loop. Before Begin() nothing runs: the scene is built and its fields set first.
	public static class Engine
	{
		/// <summary>
		/// Only these six messages are looked up and sent. A component's LateUpdate, FixedUpdate or
		/// other Unity message methods never run here, whereas Unity calls them.
		/// </summary>
		internal sealed class Messages { public MethodInfo Awake, Start, Update, OnEnable, OnDisable, OnDestroy; }

		sealed class Invocation { public MonoBehaviour owner; public string name; public MethodInfo method; public double due; public bool cancelled; }

		/// Where print, Debug.Log*, OpenURL and the other stand-ins write; replaceable.
		public static Action<string> Log = Console.WriteLine;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> ticking = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();
		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
		internal static bool begun, inStep;
		internal static double time;
		internal static int frame;
		internal const float FrameTime = 1f / 60f;

		/// Set by Application.Quit; cleared by Reset.
		public static bool HasQuit { get; internal set; }

		/// Every live GameObject, in creation order.
		public static IReadOnlyList<GameObject> Objects { get { return objects; } }

		/// Destroys every object (OnDisable/OnDestroy run), clears invokes, coroutines and input; time 0; not begun.
		public static void Reset()
		{
			inStep = false;
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear(); ticking.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear();
			Input.Clear();
			begun = false; HasQuit = false; time = 0; frame = 0;
			Time.timeScale = 1f;
		}

		/// Awake (then OnEnable) for every active-in-hierarchy object created so far, in creation order.
		public static void Begin()
		{
			begun = true;
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray()) Refresh(c);
		}

		/// One frame of 1/60 s: Start, Update, coroutines, due Invokes, end-of-frame coroutines, destroys, input cleared.
		public static void Step()
		{
			if (HasQuit) return;
			if (!begun) Begin();
			inStep = true;
			try
			{
				frame++;
				time += FrameTime * Time.timeScale;
				Input.BeginFrame();
				Component[] snapshot = ticking.ToArray();
				foreach (Component c in snapshot)
					if (c.live && !c.started && !c.doomed)
					{
						c.started = true;
						if (c.messages.Start != null && Call(c, c.messages.Start, null) is IEnumerator e && c is MonoBehaviour mb)
							StartCoroutine(mb, e);
					}
				foreach (Component c in snapshot)
					if (c.live && c.started && !c.doomed && c.messages.Update != null) Call(c, c.messages.Update, null);
				foreach (Coroutine co in coroutines.ToArray())
					if (!co.done && !co.endOfFrame && (co.waitFor == null || co.waitFor.done) && frame >= co.readyFrame && time >= co.readyTime - 1e-6)
						Advance(co);
				RunInvokes();
				foreach (Coroutine co in coroutines.ToArray())
					if (!co.done && co.endOfFrame && frame >= co.readyFrame) Advance(co);
				coroutines.RemoveAll(co => co.done);
				while (doomed.Count > 0)
				{
					Object[] list = doomed.ToArray();
					doomed.Clear();
					foreach (Object o in list) DestroyNow(o);
				}
			}
			finally { inStep = false; Input.EndFrame(); }
		}

		/// Step() until that much game time has passed.
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds * 60.0 - 1e-4);
			for (int i = 0; i < frames; i++) Step();
		}

		// ---- lifecycle ----

		internal static void Register(Component c)
		{
			Type t = c.GetType();
			if (!messageCache.TryGetValue(t, out Messages m))
			{
				m = new Messages
				{
					Awake = FindMethod(t, "Awake", 0), Start = FindMethod(t, "Start", 0), Update = FindMethod(t, "Update", 0),
					OnEnable = FindMethod(t, "OnEnable", 0), OnDisable = FindMethod(t, "OnDisable", 0), OnDestroy = FindMethod(t, "OnDestroy", 0)
				};
				messageCache[t] = m;
			}
			c.messages = m;
			if (m.Start != null || m.Update != null) ticking.Add(c);
		}

		/// Brings a component's Awake/OnEnable/OnDisable up to date with its object's state.
		internal static void Refresh(Component c)
		{
			if (c.destroyed) return;
			bool active = c.gameObject.activeInHierarchy;
			if (!active && c is MonoBehaviour mb && coroutines.Count > 0) StopCoroutines(mb);
			if (!begun) return;
			if (active && !c.awoken)
			{
				c.awoken = true;
				if (c.messages.Awake != null) Call(c, c.messages.Awake, null);
				if (c.destroyed) return;
				active = c.gameObject.activeInHierarchy;
			}
			bool live = active && !c.doomed && (!(c is Behaviour b) || b.enabledField);
			if (live == c.live) return;
			c.live = live;
			MethodInfo msg = live ? c.messages.OnEnable : c.messages.OnDisable;
			if (msg != null) Call(c, msg, null);
		}

		internal static void ActivationChanged(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) Refresh(c);
			foreach (Transform child in go.transform.children.ToArray()) ActivationChanged(child.gameObject);
		}

		internal static void DestroyLater(Object o)
		{
			if (o is Transform) { Log("Can't destroy Transform component of '" + o.name + "'."); return; }
			if (o is GameObject go) foreach (Component c in go.GetComponentsInChildren<Component>(true)) c.doomed = true;
			if (o is Component comp) comp.doomed = true;
			doomed.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) Kill(c);
				go.transform.Attach(null);
				objects.Remove(go);
			}
			else if (o is Transform) Log("Can't destroy Transform component of '" + o.name + "'.");
			else if (o is Component c)
			{
				Kill(c);
				c.gameObject.components.Remove(c);
				return;
			}
			o.destroyed = true;
		}

		static void Kill(Component c)
		{
			if (c.live)
			{
				c.live = false;
				if (c.messages.OnDisable != null) Call(c, c.messages.OnDisable, null);
			}
			if (c.awoken && c.messages.OnDestroy != null) Call(c, c.messages.OnDestroy, null);
			c.destroyed = true;
			ticking.Remove(c);
			if (c is MonoBehaviour mb) { StopCoroutines(mb); CancelInvokes(mb, null); }
		}

		// ---- reflection ----

		/// A method of that name (any visibility, up the class chain) with at most maxParams parameters.
		internal static MethodInfo FindMethod(Type type, string name, int maxParams = 1)
		{
			var key = (type, maxParams == 0 ? "\0" + name : name);
			if (methodCache.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= maxParams && !m.ContainsGenericParameters) { found = m; break; }
			methodCache[key] = found;
			return found;
		}

		/// Calls a method; an exception is logged (as Unity does) and null returned.
		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
			catch (Exception e) { LogException(e); }
			return null;
		}

		internal static void LogException(Exception e) { Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Log("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { routine = routine, owner = owner };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (co.done) return;
			if (!more) { Finish(co); return; }
			object y = co.routine.Current;
			co.readyFrame = frame + 1; co.readyTime = 0; co.endOfFrame = false; co.waitFor = null;
			if (y is WaitForSeconds w) co.readyTime = time + w.seconds;
			else if (y is WaitForEndOfFrame) { co.endOfFrame = true; if (inStep) co.readyFrame = frame; }
			else if (y is IEnumerator inner) Wait(co, StartCoroutine(co.owner, inner));
			else if (y is Coroutine other) Wait(co, other);
		}

		static void Wait(Coroutine co, Coroutine other)
		{
			if (other == null || other.done) return;
			co.waitFor = other;
			other.waiter = co;
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			Coroutine w = co.waiter;
			if (w != null && !w.done && w.waitFor == co) Advance(w);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)owner) co.done = true;
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string name, float delay)
		{
			MethodInfo m = FindMethod(owner.GetType(), name, 0);
			if (m == null) { Log("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called."); return; }
			invokes.Add(new Invocation { owner = owner, name = name, method = m, due = time + delay });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string name)
		{
			foreach (Invocation i in invokes)
				if (i.owner == (object)owner && (name == null || i.name == name)) i.cancelled = true;
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.Where(i => !i.cancelled && time >= i.due - 1e-6).OrderBy(i => i.due).ToList())
			{
				if (i.cancelled) continue;
				i.cancelled = true;
				if (!i.owner.destroyed) Call(i.owner, i.method, null);
			}
			invokes.RemoveAll(i => i.cancelled);
		}
	}
}
