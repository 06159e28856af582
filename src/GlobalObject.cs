using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;

/// <summary>
/// The game's global state: the network component, the player, the master data and what the last
/// replies brought. One per game, on the same GameObject as AppNet.
/// </summary>
public class GlobalObject : MonoBehaviour
{
	public static GlobalObject instance { get; private set; }
	public AppNet net { get { return GetComponent<AppNet>(); } }
	public PlayerInfo playerInfo { get; private set; }
	public PlayerParamInfo playerParamInfo { get; private set; }
	public TransitMode transitMode { get; set; }

	public GameMaster master { get; private set; }
	public Dictionary<int, Unit> units { get; private set; }
	public List<int> unitIdList { get; private set; }
	public Dictionary<int, Skill> skills { get; private set; }
	public Dictionary<int, AbilitySkill> abilitySkills { get; private set; }
	public Dictionary<int, AuraBook.AuraBookData> auraBooks { get; private set; }
	public DungeonInfo dungeonInfo { get; private set; }
	public bool isLoadGameDataFinished { get; private set; }

	/// <summary>The running arena event (-1 none) and the player's points in it.</summary>
	public int arenaId { get; private set; }
	public int arenaPoint { get; private set; }

	public HunterMissionManageInfo hxmManagerInfo { get; set; }
	public HunterMissionDungeonInfo hxmDungeonInfo { get; private set; }
	public MissionInfo missionInfo { get; private set; }
	/// <summary>The music asked for last (nothing plays).</summary>
	public string bgmName { get; private set; }

	void Awake()
	{
		instance = this;
		playerInfo = PlayerInfo.Load();
		arenaId = -1;
		hxmManagerInfo = new HunterMissionManageInfo();
		hxmDungeonInfo = new HunterMissionDungeonInfo();
		missionInfo = new MissionInfo();
	}

	/// <summary>Loads the master data from Resources "Master".</summary>
	public void StartLoadGameData()
	{
		master = JsonMapper.ToObject<GameMaster>(Resources.Load<TextAsset>("Master").text);
		units = master.units.ToDictionary(u => u.id);
		unitIdList = units.Keys.OrderBy(id => id).ToList();
		skills = master.skills.ToDictionary(s => s.id);
		abilitySkills = master.abilitySkills.ToDictionary(a => a.id);
		auraBooks = master.auraBooks.ToDictionary(b => b.id);
		dungeonInfo = new DungeonInfo { dungeons = master.dungeons };
		playerParamInfo = new PlayerParamInfo { maxRank = master.rankExp.Length };
		Unit.levelExp = master.levelExp;
		isLoadGameDataFinished = true;
	}

	/// <summary>The entry of a per-rank table for this rank (clamped to the table).</summary>
	public int GetRankValue(int[] table, int rank)
	{
		return table[Mathf.Clamp(rank - 1, 0, table.Length - 1)];
	}

	public Unit GetUnit(int id)
	{
		Unit unit;
		units.TryGetValue(id, out unit);
		return unit;
	}

	public Skill GetSkill(int id)
	{
		Skill skill;
		skills.TryGetValue(id, out skill);
		return skill;
	}

	public bool IsExistSkill(int id)
	{
		return skills.ContainsKey(id);
	}

	/// <summary>
	/// The limited aura's level for these points (levels whose points are reached) and the points
	/// still needed for the next level (0 at the top or when there is no such aura).
	/// </summary>
	public void GetCurrentLimitedAura(int limitedAuraId, int lpt, out int level, out int remaining)
	{
		level = remaining = 0;
		LimitedAura aura = master.limitedAuras.Find(a => a.id == limitedAuraId);
		if (aura == null)
		{
			return;
		}
		while (level < aura.points.Length && aura.points[level] <= lpt)
		{
			level++;
		}
		remaining = level < aura.points.Length ? aura.points[level] - lpt : 0;
	}

	public bool IsExistAuraBook(int id)
	{
		return auraBooks.ContainsKey(id);
	}

	public AuraBook.IAuraBookData GetAuraBook(int id)
	{
		AuraBook.AuraBookData book;
		auraBooks.TryGetValue(id, out book);
		return book;
	}

	/// <summary>Takes an arena/info reply.</summary>
	public void ApplyArenaInfo(int aid, int bp)
	{
		arenaId = aid;
		arenaPoint = bp;
	}

	// Nothing here keeps an arena timer or opponent list: there is nothing to reset.
	public void ResetArenaInfoUpdateTimer()
	{
	}

	public void ResetCurrentArenaList()
	{
	}

	/// <summary>Fills hxmDungeonInfo and hxmManagerInfo from a huntermission/info reply.</summary>
	public void ApplyHxMInfo(ResHxMInfo res)
	{
		if (res == null)
		{
			return;
		}
		hxmDungeonInfo = new HunterMissionDungeonInfo();
		foreach (HunterMissionData m in res.missions)
		{
			hxmDungeonInfo.Find((HunterMissionType)Enum.Parse(typeof(HunterMissionType), m.category, true)).dungeonList.Add(m);
			hxmManagerInfo.states[m.id] = m.state;
		}
	}

	/// <summary>Fills missionInfo and adds the cleared stages to playerInfo.stageClearInfos.</summary>
	public void ApplyDungeonListAll(ResDungeonListAll res)
	{
		missionInfo.normalDungeonCurrent = res.normalCurrent;
		missionInfo.normalDungeonNext = res.normalNext;
		missionInfo.hardDungeonCurrent = res.hardCurrent;
		missionInfo.hardDungeonNext = res.hardNext;
		missionInfo.specialDungeon = res.special;
		res.clears.ForEach(c => playerInfo.stageClearInfos.Add(c));
	}

	public void PlayBgm(string name, float fadeTime)
	{
		bgmName = name;
	}
}

public enum TransitMode
{
	None,
	Home,
	DailyUpdate,
}
