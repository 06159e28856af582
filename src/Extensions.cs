/*
 * Small stateless helpers used around the game: thin wrappers over Array, List and LINQ calls, a
 * line breaker for text, Unity layer and prefab helpers, and setters for one part of a Vector3. No
 * method keeps state or needs another to be called first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class ArrayExtention
{
	public static T Find<T>(this T[] array, Predicate<T> match)
	{
		return Array.Find(array, match);
	}

	public static T[] FindAll<T>(this T[] array, Predicate<T> match)
	{
		return Array.FindAll(array, match);
	}

	public static bool Containts<T>(this T[] array, T item)
	{
		return Array.IndexOf(array, item) >= 0;
	}

	public static List<T> ToList<T>(this T[] array)
	{
		return new List<T>(array);
	}
}

public static class ListExtention
{
	public static int[] FindAllIndex<T>(this List<T> list, Predicate<T> match)
	{
		// Tests every index in order and keeps those whose item matches; for [3, 8, 5] and x > 4
		// the result is [1, 2], and an empty list gives an empty array.
		return Enumerable.Range(0, list.Count).Where(i => match(list[i])).ToArray();
	}

	/// <summary>The highest (or lowest) key that the selector gives over the list.</summary>
	public static TKey FindBestPriority<TKey, T>(List<T> list, Func<T, TKey> selector, bool highest)
	{
		// On an empty list, LINQ Max and Min throw InvalidOperationException when TKey is a
		// non-nullable value type, and return null when it is a reference type.
		return highest ? list.Max(selector) : list.Min(selector);
	}

	public static bool IsValidIndex<T>(this IList<T> list, int index)
	{
		return 0 <= index && index < list.Count;
	}
}

public static class EnumerableForUnityExtension
{
	public static int MinForUnity(this IEnumerable<int> source)
	{
		return source.Min();
	}

	public static int SumForUnity<T>(this IEnumerable<T> source, Func<T, int> selector)
	{
		return source.Sum(selector);
	}
}

public static class StringExtensions
{
	/// <summary>
	/// Breaks the text into lines of at most charsPerLine characters with a written \n, as the
	/// layout lines expect.
	/// </summary>
	public static string ToMultiline(this string text, int charsPerLine)
	{
		StringBuilder builder = new StringBuilder();
		int count = 0;
		foreach (char c in text)
		{
			// The marker goes in before a character, only once a line is full, so none ends the
			// text: "abcde" with 2 gives ab\ncd\ne. With 0 one marker comes first and no more
			// follow; a negative count never breaks.
			if (count == charsPerLine) { builder.Append("\\n"); count = 0; }
			builder.Append(c);
			count++;
		}
		return builder.ToString();
	}
}

public static class GameObjectExtension
{
	public static void SetLayerRecursively(this GameObject go, int layer)
	{
		go.layer = layer;
		for (int i = 0; i < go.transform.childCount; i++)
		{
			go.transform.GetChild(i).gameObject.SetLayerRecursively(layer);
		}
	}

	public static T Instantiate<T>(GameObject prefab, Transform parent) where T : Component
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		go.transform.parent = parent;
		return go.GetComponent<T>();
	}
}

public static class TextAssetExtension
{
	public static string GetTextUTF8(this TextAsset textAsset)
	{
		return textAsset.text;
	}
}

public static class Vector3Extension
{
	/// <summary>
	/// Vector3 is a struct, so v is a copy and the result must be assigned back, as in pos =
	/// pos.SetY(0f).
	/// </summary>
	public static Vector3 SetX(this Vector3 v, float x) { v.x = x; return v; }
	public static Vector3 SetY(this Vector3 v, float y) { v.y = y; return v; }
	public static Vector3 SetZ(this Vector3 v, float z) { v.z = z; return v; }
}
