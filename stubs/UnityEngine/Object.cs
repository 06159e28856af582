// Stand-in for the Unity engine: objects, the scene graph and components.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public string name { get; set; }

		// Takes effect at the end of the frame. The game destroys only GameObjects.
		public static void Destroy(Object obj)
		{
			// Unity's Destroy also takes components and assets; here anything but a GameObject
			// fails this cast with InvalidCastException.
			Engine.destroyQueue.Add((GameObject)obj);
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Clone(original);
		}

		internal Object Copy()
		{
			return (Object)MemberwiseClone();
		}

		// Live components of the type on active objects, in an array of that type.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.objects)
			{
				if (go.activeInHierarchy) { found.AddRange(go.components.FindAll(c => type.IsInstanceOfType(c))); }
			}
			Object[] array = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(array);
			return array;
		}

		// A destroyed object equals null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object exists) { return exists != null; }
		public override bool Equals(object other) { return base.Equals(other); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		// Runs the routine to its first yield at once.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine);
			Engine.coroutines.Add(co);
			co.Step();
			return co;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal Coroutine wait;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		// Runs until the next plain yield: a nested IEnumerator runs at once, a Coroutine is waited
		// for, anything else (null) resumes next frame.
		internal void Step()
		{
			while (!done)
			{
				// Only destruction stops a routine here; Unity also stops a behaviour's coroutines
				// when its GameObject is deactivated.
				if (owner.destroyed) { done = true; return; }
				if (wait != null)
				{
					if (!wait.done) { return; }
					wait = null;
				}
				IEnumerator top = stack.Peek();
				try
				{
					if (!top.MoveNext())
					{
						stack.Pop();
						done = stack.Count == 0;
						continue;
					}
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					done = true;
					return;
				}
				if (top.Current is IEnumerator nested) { stack.Push(nested); }
				else if (top.Current is Coroutine other) { wait = other; }
				else { return; }
			}
		}
	}

	public class ScriptableObject : Object
	{
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.owner = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public Transform transform { get; }
		public int layer { get; set; }
		public bool activeInHierarchy { get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			// Only the flag changes here; Unity's SetActive also calls OnEnable or OnDisable on
			// the object's behaviours.
			active = value;
		}

		// Awake runs at once when the object is active, else before its first Start.
		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			c.owner = this;
			components.Add(c);
			if (activeInHierarchy && c is MonoBehaviour mb) { Engine.Awake(mb); }
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T t) { return t; }
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			return components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		// This object and its descendants, active ones only, depth first.
		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			if (activeInHierarchy) { Collect(this, list); }
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> list)
		{
			if (!go.active) { return; }
			foreach (Component c in go.components)
			{
				if (c is T t) { list.Add(t); }
			}
			foreach (Transform child in go.transform.children) { Collect(child.gameObject, list); }
		}

		public void SendMessage(string methodName)
		{
			Engine.Deliver(this, methodName, null, false);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.Deliver(this, methodName, value, true);
		}

		public void BroadcastMessage(string methodName)
		{
			Engine.Broadcast(this, methodName);
		}

		public static GameObject Find(string name)
		{
			// Only whole names match here; Unity's Find also reads a name containing '/' as a path
			// through the hierarchy.
			return Engine.objects.Find(go => go.name == name && go.activeInHierarchy);
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		// Setting the parent keeps the local values.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				// Unity's parent setter keeps the world position instead.
				if (ReferenceEquals(parentTransform, value)) { return; }
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		// The parents' local positions added to this one's (enough to order the screen).
		public Vector3 position
		{
			// Unity also applies the parents' rotation and scale to the world position; here they
			// are ignored.
			get { return parent is null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent is null ? value : value - parent.position; }
		}
		public Vector3 localPosition { get; set; }
		/// <summary>
		/// Rotation is just the local rotation here, while Unity's combines it with every parent's.
		/// </summary>
		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; }
		public Vector3 center { get; set; }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		// Pixels are never shown here: nothing to store.
		public Texture2D(int width, int height) { }
		public void SetPixel(int x, int y, Color color) { }
		public void Apply() { }
	}

	public class Shader : Object
	{
	}
}
