using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class ArrayExtention
{
	public static T Find<T>(this T[] array, Predicate<T> match) { throw new System.NotImplementedException(); }
	public static T[] FindAll<T>(this T[] array, Predicate<T> match) { throw new System.NotImplementedException(); }
	public static bool Containts<T>(this T[] array, T item) { throw new System.NotImplementedException(); }
	public static List<T> ToList<T>(this T[] array) { throw new System.NotImplementedException(); }
}
public static class ListExtention
{
	public static int[] FindAllIndex<T>(this List<T> list, Predicate<T> match) { throw new System.NotImplementedException(); }
	public static TKey FindBestPriority<TKey, T>(List<T> list, Func<T, TKey> selector, bool highest) { throw new System.NotImplementedException(); }
	public static bool IsValidIndex<T>(this IList<T> list, int index) { throw new System.NotImplementedException(); }
}
public static class EnumerableForUnityExtension
{
	public static int MinForUnity(this IEnumerable<int> source) { throw new System.NotImplementedException(); }
	public static int SumForUnity<T>(this IEnumerable<T> source, Func<T, int> selector) { throw new System.NotImplementedException(); }
}
public static class StringExtensions
{
	public static string ToMultiline(this string text, int charsPerLine) { throw new System.NotImplementedException(); }
}
public static class GameObjectExtension
{
	public static void SetLayerRecursively(this GameObject go, int layer) { }
	public static T Instantiate<T>(GameObject prefab, Transform parent) where T : Component { throw new System.NotImplementedException(); }
}
public static class TextAssetExtension
{
	public static string GetTextUTF8(this TextAsset textAsset) { throw new System.NotImplementedException(); }
}
public static class Vector3Extension
{
	public static Vector3 SetX(this Vector3 v, float x) { throw new System.NotImplementedException(); }
	public static Vector3 SetY(this Vector3 v, float y) { throw new System.NotImplementedException(); }
	public static Vector3 SetZ(this Vector3 v, float z) { throw new System.NotImplementedException(); }
}
