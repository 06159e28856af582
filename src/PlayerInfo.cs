/*
 * Keeps the player's state in two parts. The server's values are overwritten by each getdata reply
 * through Apply. The device-kept part is written by Save as JSON under the app's persistent data
 * path and read back by Load. Apply ends by calling Save, so unit ids seen for the first time
 * survive a restart. Load gives a player whose server values keep the constructor's defaults until
 * the next Apply.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LitJson;

/// <summary>
/// The player: the server's data from the last getdata, and the part kept on the device (Save / Load).
/// </summary>
public class PlayerInfo
{
	// Kept on the device.
	public string uuid { get; set; }
	public string ckey { get; set; }
	public string birthDay2 { get; set; }
	public List<int> knownIds { get; private set; }
	public List<int> favoriteUnits { get; private set; }
	public List<int> newUnits { get; private set; }
	public List<int> favoriteFriends { get; private set; }
	/// <summary>
	/// Save casts each element to StageClearInfo, so anything else put here makes Save throw
	/// InvalidCastException.
	/// </summary>
	public List<object> stageClearInfos { get; private set; }
	public int battleMilestone { get; set; }

	// From the server.
	public int rank { get; set; }
	public int exp { get; set; }
	public int stamina { get; set; }
	public int lastStaminaTime { get; set; }
	public int money { get; set; }
	public int friendPoint { get; set; }
	public int gem { get; set; }
	public int normalGem { get; set; }
	public int rareGem { get; set; }
	public int specialGem { get; set; }
	public int arenaTicket { get; set; }
	public int memberSlotCount { get; set; }
	public int auraBookSlotCount { get; set; }
	public int teamIndex { get; set; }
	public List<FriendInfo> friends { get; private set; }
	public Dictionary<string, MemberInfo> members { get; private set; }
	public List<Deck> deck { get; private set; }
	public List<AuraBookInfo> auraBooks { get; private set; }

	public PlayerInfo()
	{
		// Empty strings and lists rather than nulls, so Save, Apply and the fallback in Load work
		// on a fresh player.
		uuid = ckey = birthDay2 = string.Empty;
		knownIds = new List<int>();
		favoriteUnits = new List<int>();
		newUnits = new List<int>();
		favoriteFriends = new List<int>();
		stageClearInfos = new List<object>();
		rank = 1;
		friends = new List<FriendInfo>();
		members = new Dictionary<string, MemberInfo>();
		deck = new List<Deck>();
		auraBooks = new List<AuraBookInfo>();
	}

	/// <summary>Exp needed for the next rank.</summary>
	public int GetNeedExp()
	{
		return GlobalObject.instance.GetRankValue(GlobalObject.instance.master.rankExp, rank);
	}

	/// <summary>Max stamina of the current rank.</summary>
	public int GetStamina()
	{
		return GlobalObject.instance.GetRankValue(GlobalObject.instance.master.rankStamina, rank);
	}

	public MemberInfo GetMember(int no)
	{
		MemberInfo member;
		// Keys are the member no written in decimal, as Apply stores them: GetMember(7) looks up
		// "7", and a missing no leaves member null.
		members.TryGetValue(no.ToString(), out member);
		return member;
	}

	/// <summary>
	/// Takes a getdata reply. Unit ids owned for the first time join the known and the new units.
	/// </summary>
	public void Apply(ResGetPlayerData res)
	{
		rank = res.rank;
		exp = res.exp;
		stamina = res.sta;
		lastStaminaTime = res.sta_time;
		money = res.ring;
		friendPoint = res.fp;
		gem = res.jewel;
		normalGem = res.normal;
		rareGem = res.rare;
		specialGem = res.special;
		arenaTicket = res.bt;
		memberSlotCount = res.umax;
		auraBookSlotCount = res.bmax;
		birthDay2 = res.birth;
		teamIndex = res.curDeck;
		// Members are rebuilt from the reply alone, so units missing from it disappear; a later
		// unit with the same no replaces the earlier one.
		members.Clear();
		foreach (ResUnit u in res.units)
		{
			members[u.no.ToString()] = new MemberInfo { no = u.no, unitId = u.uid, level = u.ulv, exp = u.uexp, skillLevel = u.uslv, abilityLevel = u.ablv, lpt = u.lpt };
			// knownIds is never cleared, so an id counts as new only the first time it is ever
			// owned: with knownIds [10] and units of uid 10 and 12, 12 joins both lists and 10
			// joins neither.
			if (!knownIds.Contains(u.uid))
			{
				knownIds.Add(u.uid);
				newUnits.Add(u.uid);
			}
		}
		deck.Clear();
		foreach (int[] d in res.decks)
		{
			deck.Add(new Deck { deck = d });
		}
		friends = res.friends;
		auraBooks = res.aurabooks;
		// Saving here keeps the newly seen unit ids on the device even if the app stops before
		// another Save.
		Save();
	}

	static string SavePath
	{
		get { return Path.Combine(Application.persistentDataPath, "PlayerInfo.json"); }
	}

	/// <summary>What Save writes.</summary>
	public class LocalData
	{
		public string uuid;
		public string ckey;
		public string birthDay2;
		public List<int> knownIds;
		public List<int> favoriteUnits;
		public List<int> newUnits;
		public List<int> favoriteFriends;
		public List<StageClearInfo> stageClearInfos;
		public int battleMilestone;
	}

	public void Save()
	{
		var data = new LocalData
		{
			uuid = uuid, ckey = ckey, birthDay2 = birthDay2,
			knownIds = knownIds, favoriteUnits = favoriteUnits, newUnits = newUnits, favoriteFriends = favoriteFriends,
			stageClearInfos = stageClearInfos.ConvertAll(o => (StageClearInfo)o),
			battleMilestone = battleMilestone,
		};
		Directory.CreateDirectory(Application.persistentDataPath);
		// Overwrites the whole file with the LocalData fields only; the server's values are never
		// written.
		File.WriteAllText(SavePath, JsonMapper.ToJson(data));
	}

	public static PlayerInfo Load()
	{
		var info = new PlayerInfo();
		// With no file yet, the new player with the constructor's defaults is returned as it is.
		if (!File.Exists(SavePath))
		{
			return info;
		}
		LocalData data = JsonMapper.ToObject<LocalData>(File.ReadAllText(SavePath));
		info.uuid = data.uuid;
		info.ckey = data.ckey;
		info.birthDay2 = data.birthDay2;
		info.knownIds = data.knownIds;
		info.favoriteUnits = data.favoriteUnits;
		info.newUnits = data.newUnits;
		info.favoriteFriends = data.favoriteFriends;
		// Converted back to objects to match the field's type; Save converts the other way.
		info.stageClearInfos = data.stageClearInfos.ConvertAll(s => (object)s);
		info.battleMilestone = data.battleMilestone;
		return info;
	}
}

public class PlayerParamInfo
{
	public int maxRank { get; set; }
}

public class FriendInfo
{
	public int userId;
	public string name;
	public int rank;
	public int lastPlayTime;
}

public class MemberInfo
{
	public int no;
	public int unitId;
	public int level;
	public int exp;
	public int skillLevel;
	public int abilityLevel;
	public int lpt;

	public MemberInfo Clone()
	{
		// Every field is an int, so the shallow copy shares nothing with the original.
		return (MemberInfo)MemberwiseClone();
	}
}

public class Deck
{
	public int[] deck;
}

public class AuraBookInfo
{
	public int id;
	public int possess;
}
