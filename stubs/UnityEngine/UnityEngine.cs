using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }
		public static void Destroy(Object obj) { }
		public static Object Instantiate(Object original) { throw new System.NotImplementedException(); }
		public static Object[] FindObjectsOfType(Type type) { throw new System.NotImplementedException(); }
		public static implicit operator bool(Object exists) { throw new System.NotImplementedException(); }
	}
	public class Component : Object
	{
		public GameObject gameObject { get; }
		public Transform transform { get; }
		public T GetComponent<T>() { throw new System.NotImplementedException(); }
		public T GetComponentInChildren<T>() { throw new System.NotImplementedException(); }
		public T[] GetComponentsInChildren<T>() { throw new System.NotImplementedException(); }
	}
	public class Behaviour : Component
	{
		public bool enabled { get; set; }
	}
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { throw new System.NotImplementedException(); }
	}
	public sealed class Coroutine
	{
	}
	public class ScriptableObject : Object
	{
	}
	public sealed class GameObject : Object
	{
		public GameObject() { }
		public Transform transform { get; }
		public int layer { get; set; }
		public T AddComponent<T>() where T : Component { throw new System.NotImplementedException(); }
		public T GetComponent<T>() { throw new System.NotImplementedException(); }
		public T[] GetComponentsInChildren<T>() { throw new System.NotImplementedException(); }
		public void SendMessage(string methodName) { }
		public void SendMessage(string methodName, object value) { }
		public void BroadcastMessage(string methodName) { }
		public void SetActive(bool value) { }
		public static GameObject Find(string name) { throw new System.NotImplementedException(); }
	}
	public class Transform : Component
	{
		public Transform parent { get; set; }
		public Vector3 position { get; set; }
		public Vector3 localPosition { get; set; }
		public Quaternion rotation { get; set; }
		public Quaternion localRotation { get; set; }
		public Vector3 localScale { get; set; }
		public int childCount { get; }
		public Transform GetChild(int index) { throw new System.NotImplementedException(); }
	}
	public struct Vector2
	{
		public Vector2(float x, float y) { }
		public static Vector2 right { get; }
		public static Vector2 operator +(Vector2 a, Vector2 b) { throw new System.NotImplementedException(); }
		public static Vector2 operator -(Vector2 a) { throw new System.NotImplementedException(); }
		public static Vector2 operator *(Vector2 a, float d) { throw new System.NotImplementedException(); }
	}
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;
		public Vector3(float x, float y, float z) { }
		public static Vector3 zero { get; }
		public static Vector3 one { get; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { throw new System.NotImplementedException(); }
	}
	public struct Vector4
	{
		public float y;
	}
	public struct Quaternion
	{
		public static Quaternion identity { get; }
	}
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public Color(float r, float g, float b) { }
		public Color(float r, float g, float b, float a) { }
		public static Color white { get; }
		public static Color clear { get; }
		public static Color green { get; }
		public static Color gray { get; }
	}
	public struct Bounds
	{
		public Vector3 extents { get; }
	}
	public static class Mathf
	{
		public static float Max(float a, float b) { throw new System.NotImplementedException(); }
		public static int Max(int a, int b) { throw new System.NotImplementedException(); }
		public static int Max(params int[] values) { throw new System.NotImplementedException(); }
		public static int Min(int a, int b) { throw new System.NotImplementedException(); }
		public static int Clamp(int value, int min, int max) { throw new System.NotImplementedException(); }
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
		public Texture2D(int width, int height) { }
		public void SetPixel(int x, int y, Color color) { }
		public void Apply() { }
	}
	public class Shader : Object
	{
	}
	public class BoxCollider : Component
	{
		public Vector3 size { get; set; }
		public Vector3 center { get; set; }
	}
	public static class Application
	{
		public static void LoadLevel(string name) { }
	}
	public class Debug
	{
	}
	public class GUI
	{
		public static string GetNameOfFocusedControl() { throw new System.NotImplementedException(); }
		public static void SetNextControlName(string name) { }
	}
	public class GUILayout
	{
		public static string TextField(string text, params GUILayoutOption[] options) { throw new System.NotImplementedException(); }
		public static GUILayoutOption Width(float width) { throw new System.NotImplementedException(); }
		public static GUILayoutOption Height(float height) { throw new System.NotImplementedException(); }
		public static GUILayoutOption MaxWidth(float maxWidth) { throw new System.NotImplementedException(); }
		public static GUILayoutOption MinWidth(float minWidth) { throw new System.NotImplementedException(); }
		public static GUILayoutOption MaxHeight(float maxHeight) { throw new System.NotImplementedException(); }
		public static GUILayoutOption MinHeight(float minHeight) { throw new System.NotImplementedException(); }
	}
	public sealed class GUILayoutOption
	{
	}
	public sealed class SerializeField : Attribute
	{
	}
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string itemName) { }
	}
}
