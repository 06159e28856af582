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
	public static DateTime GetDateTimeUTC(int unixTime) { throw new System.NotImplementedException(); }
	public static int GetUnixTime(DateTime dateTime) { throw new System.NotImplementedException(); }
	public static int GetNowTime() { throw new System.NotImplementedException(); }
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
		public static int SafeParse(string text, int defaultValue) { throw new System.NotImplementedException(); }
		public static int? TryParse(string text) { throw new System.NotImplementedException(); }
	}
}
public static class Enum<T>
{
	public static class Iterator
	{
		public static T GetNext(T value) { throw new System.NotImplementedException(); }
		public static T GetPreview(T value) { throw new System.NotImplementedException(); }
	}
}
