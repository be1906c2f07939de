// Stand-in for the Unity engine's Object base class (plain, for building and running without Unity).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return o is null || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			if (a is null || b is null) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}

		public override int GetHashCode() { return base.GetHashCode(); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) return go;
				foreach (Component c in go.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		/// Destroys at the end of the current frame (inside Engine.Step), else at once.
		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			// Unity defers destruction in every case; outside Engine.Step this stub destroys at
			// once, so later code in the same call already sees the object gone.
			if (Engine.inStep) Engine.DestroyLater(obj); else Engine.DestroyNow(obj);
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }

		// Clones a whole hierarchy: components' fields copied (serialized-like), references into the clone remapped.
		static Object Clone(Object original)
		{
			// Anything that is neither GameObject nor Component is a shallow memberwise copy
			// keeping the same name, unlike Unity, which copies serialized data and appends
			// "(Clone)".
			if (!(original is GameObject) && !(original is Component)) return (Object)original.MemberwiseClone();
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(src, map);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
			Engine.ActivationChanged(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name);
			go.activeSelf = src.activeSelf;
			map[src] = go;
			foreach (Component c in src.components)
				map[c] = c is Transform ? go.transform : go.AddComponentRaw(c.GetType());
			foreach (Transform child in src.transform.children)
				CloneTree(child.gameObject, map).transform.Attach(go.transform);
			return go;
		}

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		static List<FieldInfo> Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out List<FieldInfo> list)) return list;
			list = new List<FieldInfo>();
			// Unity copies only public or SerializeField fields; this collects every instance
			// field, private ones included, except [NonSerialized] and delegate fields.
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) list.Add(f);
			fieldCache[type] = list;
			return list;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			if (src is Transform st)
			{
				Transform dt = (Transform)dst;
				dt.localPosition = st.localPosition; dt.localEulerAngles = st.localEulerAngles; dt.localScale = st.localScale;
				return;
			}
			if (src is Behaviour sb) ((Behaviour)dst).enabledField = sb.enabledField;
			foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (map.TryGetValue(v, out object done)) return done;
			Type t = v.GetType();
			if (v is Object) return v;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = copy;
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				map[v] = copy;
				foreach (object e in (IList)v) copy.Add(CopyValue(e, map));
				return copy;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly == typeof(Object).Assembly && !(v is Delegate))
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				map[v] = copy;
				for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
					foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(copy, CopyValue(f.GetValue(v), map));
				return copy;
			}
			return v;
		}
	}
}
