using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's master data as Resources/Master.json holds it.
/// </summary>
public class GameMaster
{
	public List<Unit> units;
	public List<Skill> skills;
	public List<AbilitySkill> abilitySkills;
	public List<AuraBook.AuraBookData> auraBooks;
	public List<DungeonList> dungeons;
	public List<LimitedAura> limitedAuras;
	/// <summary>Per rank (index rank - 1): exp needed for the next rank, and max stamina.</summary>
	public int[] rankExp;
	public int[] rankStamina;
	/// <summary>Index level - 1: total exp at which a unit reaches that level.</summary>
	public int[] levelExp;
}

public class LimitedAura
{
	public int id;
	/// <summary>Limited points needed for each level, ascending.</summary>
	public int[] points;
}

public class Unit
{
	public int id;
	public string nameJP;
	public string name2;
	public int rare;
	public int maxLevel;
	public int skillId;
	public int abilityCount;
	public int[] abilityID;
	public int limitedAuraIdArena;
	public bool battle;
	public int hp;
	public int atkPow;
	public int recovery;
	public int atkSpeed;
	public int atkRange;
	public int type;
	public int attr;

	/// <summary>Set by GlobalObject when the master data is loaded.</summary>
	public static int[] levelExp;

	public bool CanBattle { get { return battle; } }

	public string GetName()
	{
		return nameJP;
	}

	/// <summary>Total exp at which a unit of this level reaches the next one.</summary>
	public int GetExp(int level)
	{
		return levelExp[Mathf.Clamp(level, 0, levelExp.Length - 1)];
	}
}

public class Skill
{
	public int id;
	public string nameJP;
	public string explanationJP;
	public int maxLevel;
}

public class AbilitySkill
{
	public int id;
	public string nameJP;
}

public class AuraBook
{
	public interface IAuraBookData
	{
		int GetSeqID();
		string GetName();
		int GetRare();
		int GetSkillID();
	}

	public class AuraBookData : IAuraBookData
	{
		public int id;
		public string name;
		public int rare;
		public int skillId;

		public int GetSeqID() { return id; }
		public string GetName() { return name; }
		public int GetRare() { return rare; }
		public int GetSkillID() { return skillId; }
	}
}
