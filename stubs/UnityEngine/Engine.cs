// Stand-in for the Unity engine: the player loop (Awake, Start, Update, coroutines, end-of-frame
// destroys), messages by name and cloning. `Engine` is not Unity's: it is the handle the host
// (the Player, the tests) drives frames and input with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<GameObject> destroyQueue = new List<GameObject>();
		static Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static Stopwatch clock = Stopwatch.StartNew();
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// Live root objects in creation order.
		public static IEnumerable<GameObject> RootObjects
		{
			get { return objects.FindAll(go => go.transform.parent is null); }
		}

		// One frame: Start for new components, Update, coroutines, then the destroys. Tells whether
		// any coroutine is still running.
		public static bool RunFrame()
		{
			Time.time = (float)clock.Elapsed.TotalSeconds;
			Input.BeginFrame();
			Coroutine[] running = coroutines.ToArray();
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour mb) { behaviours.Add(mb); }
				}
			}
			foreach (MonoBehaviour mb in behaviours)
			{
				if (!mb.started && Runs(mb))
				{
					Awake(mb);
					mb.started = true;
					if (Call(mb, "Start") is IEnumerator routine) { mb.StartCoroutine(routine); }
				}
			}
			foreach (MonoBehaviour mb in behaviours)
			{
				if (mb.started && Runs(mb)) { Call(mb, "Update"); }
			}
			foreach (Coroutine co in running) { co.Step(); }
			GameObject[] queue = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (GameObject go in queue) { DestroyNow(go); }
			Input.EndFrame();
			coroutines.RemoveAll(co => co.done || co.owner.destroyed);
			return coroutines.Count > 0;
		}

		// Destroys every object at once and resets time, input and the level (tests start fresh).
		public static void Clear()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				go.components.ForEach(c => c.destroyed = true);
			}
			objects.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			Input.Reset();
			clock.Restart();
			Time.time = 0f;
			Application.Reset();
		}

		// Input reports these during the next frame.
		public static void PressMouse() { Input.Press(null); }
		public static void PressKey(KeyCode key) { Input.Press(key); }

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		internal static void Awake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
		}

		static void DestroyNow(GameObject go)
		{
			if (go.destroyed) { return; }
			foreach (Transform child in go.transform.children.ToArray()) { DestroyNow(child.gameObject); }
			go.transform.parent = null;
			go.components.ForEach(c => c.destroyed = true);
			objects.Remove(go);
			go.destroyed = true;
		}

		// The methods of that name (at most one parameter) declared lowest in the class chain,
		// whatever their access.
		static MethodInfo Find(Type type, string name, bool hasArg)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo[] found))
			{
				found = new MethodInfo[0];
				for (Type t = type; t != null && found.Length == 0; t = t.BaseType)
				{
					found = Array.FindAll(t.GetMethods(Declared), m => m.Name == name && m.GetParameters().Length <= 1);
				}
				methods[(type, name)] = found;
			}
			return Array.Find(found, m => m.GetParameters().Length == (hasArg ? 1 : 0)) ?? (found.Length > 0 ? found[0] : null);
		}

		// An exception in game code is logged and the frame goes on, as in the engine.
		static object Invoke(object target, MethodInfo method, object arg)
		{
			try
			{
				return method.Invoke(target, method.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			catch (Exception e)
			{
				Debug.LogException(e is TargetInvocationException t ? t.InnerException : e);
				return null;
			}
		}

		static object Call(MonoBehaviour mb, string name)
		{
			MethodInfo method = Find(mb.GetType(), name, false);
			return method == null || method.GetParameters().Length > 0 ? null : Invoke(mb, method, null);
		}

		// Calls the method on every MonoBehaviour of the object, with the argument when it takes one.
		internal static void Deliver(GameObject go, string name, object value, bool hasArg)
		{
			foreach (Component c in go.components.ToArray())
			{
				MethodInfo method = c is MonoBehaviour ? Find(c.GetType(), name, hasArg) : null;
				if (method != null) { Invoke(c, method, value); }
			}
		}

		internal static void Broadcast(GameObject go, string name)
		{
			Deliver(go, name, null, false);
			foreach (Transform child in go.transform.children.ToArray()) { Broadcast(child.gameObject, name); }
		}

		// Clones the GameObject tree of a GameObject or component, fields copied. Returns the clone
		// of what was passed.
		internal static Object Clone(Object original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			CloneTree(original is Component c ? c.gameObject : (GameObject)original, map);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.layer = source.layer;
			go.active = source.active;
			Transform from = source.transform, to = go.transform;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			map[source] = go;
			map[from] = to;
			foreach (Component c in source.components)
			{
				if (c is Transform) { continue; }
				Component copy = (Component)c.Copy();
				copy.owner = go;
				if (copy is MonoBehaviour mb) { mb.awoken = mb.started = false; }
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in from.children) { CloneTree(child.gameObject, map).transform.parent = to; }
			return go;
		}
	}
}
