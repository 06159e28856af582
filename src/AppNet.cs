using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using LitJson;

public class AppNet
{
	public Net.State state { get; }
	public Phase phase { get; }
	public bool isDone { get; }
	public bool isError { get; }
	public string akey { get; }
	public void StartAkey(string ckey) { }
	public void StartAuth() { }
	public void StartGetPlayerData() { }
	public void StartArenaInfo() { }
	public void StartHxMInfo() { }
	public void StartDungeonList(DungeonType type) { }
	public void StartTutorialMain() { }
	public void StartSaveDeck(int curDeck, int[][] decks) { }
	public void StartDebug(string api, Dictionary<string, string> param) { }
	public ResHxMInfo resHxMInfo { get; }
	public ResDungeonListAll resDungeonListAll { get; }
	public ResTutorialMain resTutorialMain { get; }
	public ResLoginBonusInfo resLoginBonusInfo { get; }
	public T JsonToObject<T>(bool isDebug) { throw new System.NotImplementedException(); }
	public DebugRequest ReadyDebug(string api) { throw new System.NotImplementedException(); }
	public DebugRequest ReadyDebugJSON(string api, bool flag = true) { throw new System.NotImplementedException(); }
}
public class DebugRequest
{
	public DebugRequest Use(bool p0 = false, bool useDebugRes = true, bool p2 = false, bool p3 = false) { throw new System.NotImplementedException(); }
	public DebugRequest AddParam(string key, object value) { throw new System.NotImplementedException(); }
	public DebugRequest HackUserId(int userId) { throw new System.NotImplementedException(); }
	public void Run(Action<ResBase> callback) { }
	public void RunBy<T>(Action<T> callback) { }
	public void RunByJson(Action<JsonData> callback) { }
}
public class Net
{
	public static T DebugJsonToObject<T>(string json) { throw new System.NotImplementedException(); }
	public enum State
	{
		Wait,
		Succeeded,
		Failed,
	}
}
public enum Phase
{
	Error,
}
public class ResBase
{
	public int res;
}
public class ResDebugJSON : ResBase
{
	public string json;
}
public class ResDebug : ResBase
{
}
public class ResDebugFriendCreate
{
	public string friend_name;
}
public class ResDebugFriendModRank : ResBase
{
}
public class ResGetPlayerData
{
	public int rank;
	public int curDeck;
	public int[][] decks;
	public List<ResUnit> units;
}
public class ResUnit
{
	public int no;
	public int uid;
	public int ulv;
	public int uslv;
	public int ablv;
}
public class ResLoginBonusInfo
{
}
public class ResHxMInfo
{
}
public class ResDungeonListAll
{
}
public class ResTutorialMain
{
	public Tutorial tutorial;
	public class Tutorial
	{
		public int prog;
	}
}
