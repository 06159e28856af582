using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;

using LitJson;

/// <summary>
/// Base of the network component: the request state.
/// </summary>
public class Net : MonoBehaviour
{
	public enum State
	{
		None,
		Wait,
		Succeeded,
		Failed,
	}

	public State state { get; protected set; }

	public static T DebugJsonToObject<T>(string json)
	{
		return JsonMapper.ToObject<T>(json);
	}
}

public enum Phase
{
	None,
	Wait,
	Done,
	Error,
}

/// <summary>
/// The game's network component. A request is an HTTP POST of form fields to serverUrl + path; the
/// reply is a JSON object whose "res" is 0 on success. Each request waits for its reply in a coroutine,
/// as a download does in the engine, and hands it over on the main thread: the callback runs first,
/// then state leaves Wait (Succeeded, or Failed when no reply came or a game call was refused).
/// </summary>
public class AppNet : Net
{
	/// <summary>The reply handed over when no reply came.</summary>
	internal const string FailedJson = "{\"res\":-1}";
	static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

	public string serverUrl;
	public string akey { get; private set; }
	public ResHxMInfo resHxMInfo { get; private set; }
	public ResDungeonListAll resDungeonListAll { get; private set; }
	public ResTutorialMain resTutorialMain { get; private set; }
	public ResLoginBonusInfo resLoginBonusInfo { get; private set; }

	int pending;
	string lastJson = FailedJson;

	public Phase phase
	{
		get
		{
			switch (state)
			{
				case State.Wait: return Phase.Wait;
				case State.Succeeded: return Phase.Done;
				case State.Failed: return Phase.Error;
				default: return Phase.None;
			}
		}
	}

	public bool isDone { get { return state != State.Wait; } }
	public bool isError { get { return state == State.Failed; } }

	void Awake()
	{
		serverUrl = (string)JsonMapper.ToObject(Resources.Load<TextAsset>("Settings").text)["serverUrl"];
	}

	/// <summary>
	/// Posts the fields (and akey when known) to serverUrl + path. onReply gets the reply's json, or
	/// null when no reply came or, for a game call, the reply's res is not 0.
	/// </summary>
	public void Send(string path, Dictionary<string, string> fields, bool gameCall, Action<string> onReply)
	{
		var form = new Dictionary<string, string>(fields);
		if (!string.IsNullOrEmpty(akey))
		{
			form["akey"] = akey;
		}
		pending++;
		state = State.Wait;
		StartCoroutine(TaskReply(http.PostAsync(serverUrl + path, new FormUrlEncodedContent(form)).ContinueWith(t =>
		{
			try
			{
				string json = t.Result.Content.ReadAsStringAsync().Result;
				JsonMapper.ToObject(json);
				return json;
			}
			catch (Exception)
			{
				return null;
			}
		}), gameCall, onReply));
	}

	IEnumerator TaskReply(System.Threading.Tasks.Task<string> post, bool gameCall, Action<string> onReply)
	{
		do
		{
			yield return null;
		}
		while (!post.IsCompleted);
		Finish(post.Result, gameCall, onReply);
	}

	void Finish(string json, bool gameCall, Action<string> onReply)
	{
		bool ok = json != null && (!gameCall || (int)JsonMapper.ToObject(json)["res"] == 0);
		lastJson = json ?? FailedJson;
		try
		{
			onReply(ok ? json : null);
		}
		finally
		{
			if (--pending == 0)
			{
				state = ok ? State.Succeeded : State.Failed;
			}
		}
	}

	void StartGame(string path, Dictionary<string, string> fields, Action<string> onSuccess)
	{
		Send(path, fields, true, json =>
		{
			if (json != null)
			{
				onSuccess(json);
			}
		});
	}

	static Dictionary<string, string> Fields(params string[] keyValues)
	{
		var fields = new Dictionary<string, string>();
		for (int i = 0; i < keyValues.Length; i += 2)
		{
			fields[keyValues[i]] = keyValues[i + 1];
		}
		return fields;
	}

	/// <summary>Signs in with the device's uuid (made on first use): a new akey and the ckey.</summary>
	public void StartAuth()
	{
		PlayerInfo info = GlobalObject.instance.playerInfo;
		if (string.IsNullOrEmpty(info.uuid))
		{
			info.uuid = Guid.NewGuid().ToString();
			info.Save();
		}
		StartGame("auth", Fields("uuid", info.uuid), json =>
		{
			JsonData res = JsonMapper.ToObject(json);
			akey = (string)res["akey"];
			info.ckey = (string)res["ckey"];
			info.Save();
		});
	}

	/// <summary>Gets a new akey for the account of this ckey.</summary>
	public void StartAkey(string ckey)
	{
		StartGame("akey", Fields("ckey", ckey), json => akey = (string)JsonMapper.ToObject(json)["akey"]);
	}

	public void StartGetPlayerData()
	{
		StartGame("getdata", Fields(), json => GlobalObject.instance.playerInfo.Apply(JsonMapper.ToObject<ResGetPlayerData>(json)));
	}

	public void StartArenaInfo()
	{
		StartGame("arena/info", Fields(), json =>
		{
			JsonData res = JsonMapper.ToObject(json);
			GlobalObject.instance.ApplyArenaInfo((int)res["aid"], (int)res["bp"]);
		});
	}

	public void StartHxMInfo()
	{
		StartGame("huntermission/info", Fields(), json => resHxMInfo = JsonMapper.ToObject<ResHxMInfo>(json));
	}

	public void StartDungeonList(DungeonType type)
	{
		StartGame("dungeon/list", Fields("type", ((int)type).ToString()), json => resDungeonListAll = JsonMapper.ToObject<ResDungeonListAll>(json));
	}

	public void StartTutorialMain()
	{
		StartGame("tutorial/main", Fields(), json => resTutorialMain = JsonMapper.ToObject<ResTutorialMain>(json));
	}

	public void StartSaveDeck(int curDeck, int[][] decks)
	{
		StartGame("savedeck", Fields("curdeck", curDeck.ToString(), "decks", JsonMapper.ToJson(decks)), json => { });
	}

	/// <summary>A debug call (debug/api); the reply is read with JsonToObject.</summary>
	public void StartDebug(string api, Dictionary<string, string> param)
	{
		Send("debug/" + api, param ?? Fields(), false, json => { });
	}

	/// <summary>The last reply (res -1 when none came).</summary>
	public T JsonToObject<T>(bool isDebug)
	{
		return JsonMapper.ToObject<T>(lastJson);
	}

	public DebugRequest ReadyDebug(string api)
	{
		return new DebugRequest(this, "debug/" + api);
	}

	/// <summary>A debug call: debug/api, or api as it is when isDebug is false.</summary>
	public DebugRequest ReadyDebugJSON(string api, bool isDebug = true)
	{
		return new DebugRequest(this, isDebug ? "debug/" + api : api);
	}
}

/// <summary>
/// A debug request being built: fields, then one of the Run methods sends it.
/// </summary>
public class DebugRequest
{
	readonly AppNet net;
	readonly string path;
	readonly Dictionary<string, string> fields = new Dictionary<string, string>();
	public bool p0, useDebugRes, p2, p3;

	public DebugRequest(AppNet net, string path)
	{
		this.net = net;
		this.path = path;
	}

	public DebugRequest Use(bool p0 = false, bool useDebugRes = true, bool p2 = false, bool p3 = false)
	{
		this.p0 = p0;
		this.useDebugRes = useDebugRes;
		this.p2 = p2;
		this.p3 = p3;
		return this;
	}

	public DebugRequest AddParam(string key, object value)
	{
		fields[key] = value.ToString();
		return this;
	}

	/// <summary>The request acts on this user instead of the signed-in one.</summary>
	public DebugRequest HackUserId(int userId)
	{
		return AddParam("uid", userId);
	}

	/// <summary>callback gets a ResDebugJSON (res and the reply's json).</summary>
	public void Run(Action<ResBase> callback)
	{
		net.Send(path, fields, false, json =>
		{
			json = json ?? AppNet.FailedJson;
			callback(new ResDebugJSON { res = (int)JsonMapper.ToObject(json)["res"], json = json });
		});
	}

	/// <summary>callback gets the reply as T, or null when none came.</summary>
	public void RunBy<T>(Action<T> callback)
	{
		net.Send(path, fields, false, json => callback(json == null ? default(T) : JsonMapper.ToObject<T>(json)));
	}

	public void RunByJson(Action<JsonData> callback)
	{
		net.Send(path, fields, false, json => callback(JsonMapper.ToObject(json ?? AppNet.FailedJson)));
	}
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

/// <summary>The getdata reply.</summary>
public class ResGetPlayerData : ResBase
{
	public int rank;
	public int exp;
	public int sta;
	public int sta_time;
	public int ring;
	public int fp;
	public int jewel;
	public int normal;
	public int rare;
	public int special;
	public int bt;
	public int umax;
	public int bmax;
	public string birth;
	public int curDeck;
	public int[][] decks;
	public List<ResUnit> units;
	public List<FriendInfo> friends;
	public List<AuraBookInfo> aurabooks;
}

/// <summary>An owned unit: member no, unit id, level, exp, skill level, ability level, limited points.</summary>
public class ResUnit
{
	public int no;
	public int uid;
	public int ulv;
	public int uexp;
	public int uslv;
	public int ablv;
	public int lpt;
}

public class ResLoginBonusInfo
{
}

public class ResHxMInfo : ResBase
{
	public List<HunterMissionData> missions;
}

public class ResDungeonListAll : ResBase
{
	public MissionInfo.DungeonStage normalCurrent;
	public MissionInfo.DungeonStage normalNext;
	public MissionInfo.DungeonStage hardCurrent;
	public MissionInfo.DungeonStage hardNext;
	public List<MissionInfo.DungeonStage> special;
	public List<StageClearInfo> clears;
}

public class ResTutorialMain : ResBase
{
	public Tutorial tutorial;

	public class Tutorial
	{
		public int prog;
	}
}
