using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum DungeonType
{
	All,
}
public class MissionInfo
{
	public DungeonStage normalDungeonCurrent;
	public DungeonStage normalDungeonNext;
	public DungeonStage hardDungeonCurrent;
	public DungeonStage hardDungeonNext;
	public List<DungeonStage> specialDungeon;
	public class DungeonStage
	{
		public DungeonStage(int dungeonId, int stageId, int clear) { }
		public int dungeonId;
		public int stageId;
		public int clear;
		public int openDate;
		public int closeDate;
		public bool IsClear() { throw new System.NotImplementedException(); }
	}
}
public class DungeonInfo
{
	public List<DungeonList> dungeons;
	public StageInfo GetStageInfo(int dungeonType, int dungeonIndex, int stageIndex) { throw new System.NotImplementedException(); }
}
public class DungeonList
{
	public List<DungeonData> dungeonList;
}
public class DungeonData
{
	public string title;
	public List<int> stageList;
}
public class StageInfo
{
	public string title;
}
public enum HunterMissionType
{
	Subdue,
	Defense,
	BodyGuard,
	Limited,
}
public class HunterMissionManageInfo
{
}
public class HunterMissionDungeonInfo
{
	public HunterMissionList Find(HunterMissionType type) { throw new System.NotImplementedException(); }
}
public class HunterMissionList
{
	public List<HunterMissionData> dungeonList;
}
public class HunterMissionData
{
	public int id;
	public string title;
}
