using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class ResetCenter
{
	public static void ResetFavoriteUnits() { }
	public static void ResetFavoriteFriends() { }
	public static void ResetNewunits() { }
	public static void ResetKnownIds() { }
	public static void ResetDownload() { }
	public static void ResetBattleMilestone() { }
	public static void ResetStageClearInfo() { }
	public static void ResetAccount() { }
	public static void ResetAll() { }
	public static void ResetPlayerInfo() { }
}
public static class TimeUtil
{
	public static DateTime GetDateTimeUTC(int unixTime)
	{
		return DateTimeOffset.FromUnixTimeSeconds(unixTime).UtcDateTime;
	}

	public static int GetUnixTime(DateTime dateTime)
	{
		return (int)new DateTimeOffset(DateTime.SpecifyKind(dateTime, DateTimeKind.Utc)).ToUnixTimeSeconds();
	}

	public static int GetNowTime()
	{
		return GetUnixTime(DateTime.UtcNow);
	}
}
public class LocalFile
{
	public static class Version
	{
		public static int GetUTC() { throw new System.NotImplementedException(); }
		public static void SetUTC(int utc) { }
	}
}
public static class ParseUtil
{
	public static class Int
	{
		public static int SafeParse(string text, int defaultValue)
		{
			int value;
			return int.TryParse(text, out value) ? value : defaultValue;
		}

		public static int? TryParse(string text)
		{
			int value;
			return int.TryParse(text, out value) ? value : (int?)null;
		}
	}
}

/// <summary>
/// Steps through an enum's values in declaration order, wrapping at either end.
/// </summary>
public static class Enum<T>
{
	public static class Iterator
	{
		public static T GetNext(T value) { return Step(value, 1); }
		public static T GetPreview(T value) { return Step(value, -1); }

		private static T Step(T value, int delta)
		{
			T[] values = (T[])Enum.GetValues(typeof(T));
			int index = Array.IndexOf(values, value);
			return values[(index + delta + values.Length) % values.Length];
		}
	}
}
