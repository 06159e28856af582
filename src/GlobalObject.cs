using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GlobalObject : MonoBehaviour
{
	public static GlobalObject instance { get; }
	public AppNet net { get; }
	public PlayerInfo playerInfo { get; }
	public PlayerParamInfo playerParamInfo { get; }
	public TransitMode transitMode { get; set; }
	public Dictionary<int, Unit> units { get; }
	public List<int> unitIdList { get; }
	public Dictionary<int, Skill> skills { get; }
	public Dictionary<int, AbilitySkill> abilitySkills { get; }
	public Unit GetUnit(int id) { throw new System.NotImplementedException(); }
	public Skill GetSkill(int id) { throw new System.NotImplementedException(); }
	public bool IsExistSkill(int id) { throw new System.NotImplementedException(); }
	public void GetCurrentLimitedAura(int limitedAuraId, int lpt, out int level, out int right) { level = right = 0; }
	public bool IsExistAuraBook(int id) { throw new System.NotImplementedException(); }
	public AuraBook.IAuraBookData GetAuraBook(int id) { throw new System.NotImplementedException(); }
	public int arenaId { get; }
	public int arenaPoint { get; }
	public void ResetArenaInfoUpdateTimer() { }
	public void ResetCurrentArenaList() { }
	public HunterMissionManageInfo hxmManagerInfo { get; set; }
	public HunterMissionDungeonInfo hxmDungeonInfo { get; }
	public void ApplyHxMInfo(ResHxMInfo res) { }
	public MissionInfo missionInfo { get; }
	public DungeonInfo dungeonInfo { get; }
	public void ApplyDungeonListAll(ResDungeonListAll res) { }
	public void StartLoadGameData() { }
	public bool isLoadGameDataFinished { get; }
	public void PlayBgm(string name, float fadeTime) { }
}
public enum TransitMode
{
	Home,
	DailyUpdate,
}
