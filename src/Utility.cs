using System;
using UnityEngine;

/// <summary>
/// Clears parts of the data kept on the device; each method clears the part it names and saves.
/// </summary>
public static class ResetCenter
{
	static PlayerInfo info { get { return GlobalObject.instance.playerInfo; } }

	public static void ResetFavoriteUnits() { info.favoriteUnits.Clear(); info.Save(); }
	public static void ResetFavoriteFriends() { info.favoriteFriends.Clear(); info.Save(); }
	public static void ResetNewunits() { info.newUnits.Clear(); info.Save(); }
	public static void ResetKnownIds() { info.knownIds.Clear(); info.Save(); }
	public static void ResetDownload() { LocalFile.Version.Delete(); }
	public static void ResetBattleMilestone() { info.battleMilestone = 0; info.Save(); }
	public static void ResetStageClearInfo() { info.stageClearInfos.Clear(); info.Save(); }

	/// <summary>The account: uuid and ckey.</summary>
	public static void ResetAccount()
	{
		info.uuid = string.Empty;
		info.ckey = string.Empty;
		info.Save();
	}

	/// <summary>Everything kept on the device.</summary>
	public static void ResetAll()
	{
		ResetPlayerInfo();
		ResetDownload();
	}

	/// <summary>All of the player's part kept on the device.</summary>
	public static void ResetPlayerInfo()
	{
		info.birthDay2 = string.Empty;
		info.favoriteUnits.Clear();
		info.favoriteFriends.Clear();
		info.newUnits.Clear();
		info.knownIds.Clear();
		info.battleMilestone = 0;
		info.stageClearInfos.Clear();
		ResetAccount();
	}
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
	/// <summary>
	/// The UTC (unix seconds) of the downloaded data's version, kept in a file; 0 when there is none.
	/// </summary>
	public static class Version
	{
		static string path { get { return System.IO.Path.Combine(Application.persistentDataPath, "Version.txt"); } }

		public static int GetUTC()
		{
			return System.IO.File.Exists(path) ? int.Parse(System.IO.File.ReadAllText(path)) : 0;
		}

		public static void SetUTC(int utc)
		{
			System.IO.Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllText(path, utc.ToString());
		}

		public static void Delete()
		{
			System.IO.File.Delete(path);
		}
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
