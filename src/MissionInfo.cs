using System.Collections.Generic;

public enum DungeonType
{
	All,
}

/// <summary>
/// The player's dungeon progress from the last dungeon/list reply.
/// </summary>
public class MissionInfo
{
	public DungeonStage normalDungeonCurrent;
	public DungeonStage normalDungeonNext;
	public DungeonStage hardDungeonCurrent;
	public DungeonStage hardDungeonNext;
	public List<DungeonStage> specialDungeon = new List<DungeonStage>();

	public class DungeonStage
	{
		public DungeonStage() { }

		public DungeonStage(int dungeonId, int stageId, int clear)
		{
			this.dungeonId = dungeonId;
			this.stageId = stageId;
			this.clear = clear;
		}

		/// <summary>Index of the dungeon in its dungeon list.</summary>
		public int dungeonId;
		public int stageId;
		public int clear;
		public int openDate;
		public int closeDate;

		public bool IsClear()
		{
			return clear != 0;
		}
	}
}

/// <summary>
/// One cleared stage, kept locally. type is the index of the dungeon list (0 normal, 2 event, 3 hard).
/// </summary>
public class StageClearInfo
{
	public int type;
	public int dungeonId;
	public int stageId;
}

/// <summary>
/// The dungeon master: dungeons[0] normal, [2] event, [3] hard (the indexes the dungeon pages use).
/// </summary>
public class DungeonInfo
{
	public List<DungeonList> dungeons;

	/// <summary>Null when the dungeon has fewer stages (the callers check the dungeon first).</summary>
	public StageInfo GetStageInfo(int dungeonType, int dungeonIndex, int stageIndex)
	{
		List<StageInfo> stages = dungeons[dungeonType].dungeonList[dungeonIndex].stages;
		return stages.IsValidIndex(stageIndex) ? stages[stageIndex] : null;
	}
}

public class DungeonList
{
	public List<DungeonData> dungeonList = new List<DungeonData>();
}

public class DungeonData
{
	public string title;
	public List<int> stageList = new List<int>();
	/// <summary>One per entry of stageList.</summary>
	public List<StageInfo> stages = new List<StageInfo>();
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

/// <summary>
/// The player's hunter mission states (mission id -> 0 open, 1 complete).
/// </summary>
public class HunterMissionManageInfo
{
	public Dictionary<int, int> states = new Dictionary<int, int>();
}

/// <summary>
/// The hunter missions by type, from the last huntermission/info reply.
/// </summary>
public class HunterMissionDungeonInfo
{
	public Dictionary<HunterMissionType, HunterMissionList> lists = new Dictionary<HunterMissionType, HunterMissionList>();

	public HunterMissionList Find(HunterMissionType type)
	{
		HunterMissionList list;
		if (!lists.TryGetValue(type, out list))
		{
			list = new HunterMissionList();
			lists[type] = list;
		}
		return list;
	}
}

public class HunterMissionList
{
	public List<HunterMissionData> dungeonList = new List<HunterMissionData>();
}

public class HunterMissionData
{
	public int id;
	public string title;
	/// <summary>The server's category name ("subdue", "defense", "bodyguard", "limited").</summary>
	public string category;
	/// <summary>0 open, 1 complete.</summary>
	public int state;
}
