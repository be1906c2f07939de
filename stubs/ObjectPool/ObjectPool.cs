// Stand-in for the popular Unity "ObjectPool" script's extension methods (plain: reuses Instantiated copies, keyed by prefab).
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
	// Prefab -> its inactive copies; spawned copy -> its prefab. Compared by reference, not by Unity's ==.
	static readonly Dictionary<Component, List<Component>> pooled = new Dictionary<Component, List<Component>>(ReferenceEqualityComparer.Instance);
	static readonly Dictionary<Component, Component> spawned = new Dictionary<Component, Component>(ReferenceEqualityComparer.Instance);

	public static void CreatePool<T>(this T prefab, int initialPoolSize) where T : Component
	{
		DropDestroyed();
		if (prefab == null || pooled.ContainsKey(prefab))
			return;
		List<Component> list = new List<Component>();
		pooled[prefab] = list;
		for (int i = 0; i < initialPoolSize; i++)
		{
			T copy = Object.Instantiate(prefab);
			copy.gameObject.SetActive(false);
			list.Add(copy);
		}
	}

	// As the original script: the copy is put under the parent (the root without one) at local position zero.
	public static T Spawn<T>(this T prefab) where T : Component
	{
		return Spawn(prefab, null);
	}

	public static T Spawn<T>(this T prefab, Transform parent) where T : Component
	{
		DropDestroyed();
		T obj = null;
		List<Component> list;
		if (pooled.TryGetValue(prefab, out list) && list.Count > 0)
		{
			obj = (T)list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
		}
		else
		{
			if (list == null)
				pooled[prefab] = new List<Component>();
			obj = Object.Instantiate(prefab);
		}
		obj.transform.SetParent(parent);
		obj.transform.localPosition = Vector3.zero;
		spawned[obj] = prefab;
		obj.gameObject.SetActive(true);
		return obj;
	}

	// A copy the pool did not spawn is destroyed, as the original script does.
	public static void Recycle<T>(this T obj) where T : Component
	{
		Component prefab;
		if (!spawned.TryGetValue(obj, out prefab))
		{
			Object.Destroy(obj.gameObject);
			return;
		}
		spawned.Remove(obj);
		obj.gameObject.SetActive(false);
		obj.transform.SetParent(null);
		if (prefab != null)
			pooled[prefab].Add(obj);
	}

	public static void RecycleAll<T>(this T prefab) where T : Component
	{
		DropDestroyed();
		List<Component> copies = new List<Component>();
		foreach (KeyValuePair<Component, Component> e in spawned)
			if ((object)e.Value == prefab)
				copies.Add(e.Key);
		foreach (Component copy in copies)
			copy.Recycle();
	}

	// Objects destroyed since (by the game or an engine reset) leave the pool.
	static void DropDestroyed()
	{
		foreach (Component prefab in new List<Component>(pooled.Keys))
		{
			if (prefab == null)
				pooled.Remove(prefab);
			else
				pooled[prefab].RemoveAll(c => c == null);
		}
		foreach (Component copy in new List<Component>(spawned.Keys))
			if (copy == null || spawned[copy] == null)
				spawned.Remove(copy);
	}
}
