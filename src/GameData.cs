using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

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
	public bool CanBattle { get; }
	public string GetName() { throw new System.NotImplementedException(); }
	public int GetExp(int level) { throw new System.NotImplementedException(); }
}
public class Skill
{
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
	public class AuraBookData
	{
		public int GetSeqID() { throw new System.NotImplementedException(); }
	}
}
