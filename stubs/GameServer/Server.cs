// Stand-in for the game server: HTTP on a loopback URL, users kept in memory. Each request is a form
// POST; the reply is a JSON object whose "res" is 0 on success, computed from the fields sent, the
// user's record, the game's Master.json and this server's own ServerData.json.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using LitJson;

namespace GameServer
{
	public class User
	{
		public int id;
		public string name, uuid, ckey, akey;
		public int rank = 1, exp, sta, staTime, ring, fp, jewel, normal, rare, special, bt;
		public int umax = Server.UnitSlots, bmax = Server.BookSlots;
		public string birth = string.Empty;
		public int loginCount, continuousLoginCount, lastLogin, monthlyAmount, tutorial;
		/// <summary>Index of the last cleared stage in the normal / hard stage order; -1 none.</summary>
		public int normalProgress = -1, hardProgress = -1;
		public HashSet<int> specialClears = new HashSet<int>();
		public int curDeck;
		public int[][] decks = { new int[5], new int[5], new int[5] };
		public List<Member> units = new List<Member>();
		public int nextNo = 1;
		public List<int> friends = new List<int>();
		/// <summary>Aura book id -> count.</summary>
		public Dictionary<int, int> books = new Dictionary<int, int>();
		/// <summary>Hunter mission id -> 1 complete (absent or 0: open).</summary>
		public Dictionary<int, int> missions = new Dictionary<int, int>();
		/// <summary>Arena event id -> points.</summary>
		public Dictionary<int, int> arenaPoints = new Dictionary<int, int>();
		public List<int> arenaAchievements = new List<int>();
	}

	/// <summary>An owned unit: member no, unit id, level, exp, skill level, ability level, limited points.</summary>
	public class Member
	{
		public int no, uid, ulv, uexp, uslv, ablv, lpt;
	}

	public class ServerData
	{
		public List<Mission> missions;
		public List<EventDungeon> events;
		public ArenaEvent arena;
		public List<Story> stories;
	}

	public class Mission
	{
		public int id;
		public string category, title;
	}

	/// <summary>An event dungeon (index in the master's event list) and when it is open.</summary>
	public class EventDungeon
	{
		public int dungeonId, open, close;
	}

	public class ArenaEvent
	{
		public int aid, open, close;
	}

	public class Story
	{
		public int type, id;
		public string description;
		public string[] lines;
	}

	public class Server
	{
		public const int UnitSlots = 100, UnitSlotStep = 5, BookSlots = 100, FriendPointStep = 100;
		// Dungeon lists of the master: normal, event, hard.
		const int Normal = 0, Event = 2, Hard = 3;

		public readonly Dictionary<int, User> users = new Dictionary<int, User>();
		public readonly JsonData master;
		public readonly ServerData data;
		public string url { get; private set; }
		HttpListener listener;
		int nextUserId = 1;

		public Server()
		{
			master = JsonMapper.ToObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Master.json")));
			data = JsonMapper.ToObject<ServerData>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData.json")));
		}

		/// <summary>A loopback URL on a port that is free now.</summary>
		public static string FreeUrl()
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return "http://127.0.0.1:" + port + "/";
		}

		public void Start(string url)
		{
			this.url = url;
			listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Close();
		}

		void Serve()
		{
			while (true)
			{
				HttpListenerContext c;
				try
				{
					c = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				string body = new StreamReader(c.Request.InputStream).ReadToEnd();
				string json;
				try
				{
					json = JsonMapper.ToJson(Answer(c.Request.Url.AbsolutePath.TrimStart('/'), HttpUtility.ParseQueryString(body)));
				}
				catch (Exception)
				{
					json = JsonMapper.ToJson(Fail);
				}
				byte[] bytes = Encoding.UTF8.GetBytes(json);
				c.Response.ContentType = "application/json; charset=utf-8";
				try
				{
					c.Response.OutputStream.Write(bytes, 0, bytes.Length);
					c.Response.Close();
				}
				catch (Exception)
				{
					// The client has gone.
				}
			}
		}

		static Dictionary<string, object> Res(int res, params object[] kv)
		{
			var d = new Dictionary<string, object> { { "res", res } };
			for (int i = 0; i < kv.Length; i += 2)
			{
				d[(string)kv[i]] = kv[i + 1];
			}
			return d;
		}

		static Dictionary<string, object> Ok(params object[] kv) { return Res(0, kv); }
		static Dictionary<string, object> Fail { get { return Res(1); } }

		static int Now()
		{
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		static int Int(NameValueCollection f, string key, int def = 0)
		{
			return f[key] == null ? def : int.Parse(f[key]);
		}

		JsonData Unit(int id)
		{
			return master["units"].Cast<JsonData>().FirstOrDefault(u => (int)u["id"] == id);
		}

		int MaxStamina(int rank)
		{
			return (int)master["rankStamina"][rank - 1];
		}

		bool Running(int open, int close)
		{
			return open <= Now() && Now() < close;
		}

		/// <summary>The stages of a dungeon list in order, as (dungeon index, stage id).</summary>
		List<int[]> Stages(int type)
		{
			var stages = new List<int[]>();
			JsonData list = master["dungeons"][type]["dungeonList"];
			for (int d = 0; d < list.Count; d++)
			{
				foreach (JsonData s in list[d]["stageList"])
				{
					stages.Add(new[] { d, (int)s });
				}
			}
			return stages;
		}

		static Dictionary<string, object> Stage(int[] s, int clear, int open = 0, int close = 0)
		{
			return new Dictionary<string, object> { { "dungeonId", s[0] }, { "stageId", s[1] }, { "clear", clear }, { "openDate", open }, { "closeDate", close } };
		}

		User NewUser()
		{
			var u = new User { id = nextUserId++, ckey = Guid.NewGuid().ToString("N"), lastLogin = Now(), staTime = Now() };
			u.name = "USER_" + u.id;
			u.sta = MaxStamina(1);
			users[u.id] = u;
			return u;
		}

		/// <summary>Adds a unit at this level (clamped to 1..maxLevel) with the exp of that level.</summary>
		Member AddUnit(User u, JsonData unit, int level, int slevel, int alevel, int lpt)
		{
			var m = new Member { no = u.nextNo++, uid = (int)unit["id"], uslv = slevel, ablv = alevel, lpt = lpt };
			SetLevel(m, level);
			u.units.Add(m);
			return m;
		}

		void SetLevel(Member m, int level)
		{
			m.ulv = Math.Clamp(level, 1, (int)Unit(m.uid)["maxLevel"]);
			m.uexp = (int)master["levelExp"][Math.Min(m.ulv, master["levelExp"].Count) - 1];
		}

		Dictionary<string, object> PlayerData(User u)
		{
			var friends = u.friends.Select(id => users[id]).Select(f => new Dictionary<string, object>
				{ { "userId", f.id }, { "name", f.name }, { "rank", f.rank }, { "lastPlayTime", f.lastLogin } }).ToList();
			var books = u.books.Select(b => new Dictionary<string, object> { { "id", b.Key }, { "possess", b.Value } }).ToList();
			return Ok("rank", u.rank, "exp", u.exp, "sta", u.sta, "sta_time", u.staTime, "ring", u.ring, "fp", u.fp,
				"jewel", u.jewel, "normal", u.normal, "rare", u.rare, "special", u.special, "bt", u.bt,
				"umax", u.umax, "bmax", u.bmax, "birth", u.birth, "curDeck", u.curDeck, "decks", u.decks,
				"units", u.units, "friends", friends, "aurabooks", books);
		}

		Dictionary<string, object> RankReply(User u)
		{
			return Ok("rank", u.rank, "exp", u.exp, "sta", u.sta, "sta_time", u.staTime);
		}

		Dictionary<string, object> DungeonList(User u)
		{
			var clears = new List<object>();
			Func<int, int, object[]> progress = (type, index) =>
			{
				List<int[]> stages = Stages(type);
				for (int i = 0; i <= index; i++)
				{
					clears.Add(new Dictionary<string, object> { { "type", type }, { "dungeonId", stages[i][0] }, { "stageId", stages[i][1] } });
				}
				return new object[] { index >= 0 ? Stage(stages[index], 1) : null, index + 1 < stages.Count ? Stage(stages[index + 1], 0) : null };
			};
			object[] normal = progress(Normal, u.normalProgress);
			object[] hard = progress(Hard, u.hardProgress);
			var special = new List<object>();
			foreach (EventDungeon e in data.events.Where(e => Running(e.open, e.close)))
			{
				foreach (int[] s in Stages(Event).Where(s => s[0] == e.dungeonId))
				{
					bool clear = u.specialClears.Contains(s[1]);
					special.Add(Stage(s, clear ? 1 : 0, e.open, e.close));
					if (clear)
					{
						clears.Add(new Dictionary<string, object> { { "type", Event }, { "dungeonId", s[0] }, { "stageId", s[1] } });
					}
				}
			}
			return Ok("normalCurrent", normal[0], "normalNext", normal[1], "hardCurrent", hard[0], "hardNext", hard[1],
				"special", special, "clears", clears);
		}

		/// <summary>Sets the progress of a dungeon list to the stage sent (cleared up to it).</summary>
		Dictionary<string, object> SetProgress(int type, NameValueCollection f, ref int progress)
		{
			int d = Int(f, "dungeon"), s = Int(f, "stage");
			int index = Stages(type).FindIndex(x => x[0] == d && x[1] == s);
			if (index < 0)
			{
				return Fail;
			}
			progress = index;
			return Ok();
		}

		Dictionary<string, object> SetMissions(User u, string category, int state)
		{
			foreach (Mission m in data.missions.Where(m => category == null || m.category == category))
			{
				u.missions[m.id] = state;
			}
			return Ok();
		}

		Dictionary<string, object> Answer(string path, NameValueCollection f)
		{
			User me;
			if (path == "auth")
			{
				me = users.Values.FirstOrDefault(x => x.uuid == f["uuid"]);
				if (me == null)
				{
					me = NewUser();
					me.uuid = f["uuid"];
				}
				me.akey = Guid.NewGuid().ToString("N");
				me.lastLogin = Now();
				return Ok("akey", me.akey, "ckey", me.ckey);
			}
			if (path == "akey")
			{
				me = users.Values.FirstOrDefault(x => x.ckey == f["ckey"]);
				if (me == null)
				{
					return Fail;
				}
				me.akey = Guid.NewGuid().ToString("N");
				me.lastLogin = Now();
				return Ok("akey", me.akey);
			}
			if (path == "story")
			{
				Story story = data.stories.Find(x => x.type == Int(f, "type") && x.id == Int(f, "id"));
				return story == null ? Fail : Ok("story", story);
			}
			me = users.Values.FirstOrDefault(x => x.akey != null && x.akey == f["akey"]);
			if (me == null)
			{
				return Fail;
			}
			// The target: the user of "uid" (debug calls acting on another user), else the caller.
			User u = me;
			if (f["uid"] != null && !users.TryGetValue(Int(f, "uid"), out u))
			{
				return Fail;
			}
			Member m = u.units.Find(x => x.no == Int(f, "no", -1));
			User friend = u.friends.Contains(Int(f, "fid")) ? users[Int(f, "fid")] : null;
			bool arena = Running(data.arena.open, data.arena.close);
			switch (path)
			{
				case "getdata":
				case "debug/getdata":
					return PlayerData(u);
				case "tutorial/main":
					return Ok("tutorial", new Dictionary<string, object> { { "prog", u.tutorial } });
				case "debug/tutorial/progress":
					u.tutorial = Int(f, "tid");
					return Ok();

				// Units and decks.
				case "debug/addunit":
					JsonData unit = Unit(Int(f, "unitId"));
					if (unit == null)
					{
						return Fail;
					}
					return Ok("units", new List<Member> { AddUnit(u, unit, Int(f, "level"), Int(f, "slevel", 1), Int(f, "alevel"), Int(f, "lpt")) });
				case "debug/deleteUnits":
					u.units.Clear();
					u.decks = new[] { new int[5], new int[5], new int[5] };
					return Ok();
				case "unit/sell":
					if (m == null || u.decks.Any(d => d.Contains(m.no)))
					{
						return Fail;
					}
					u.units.Remove(m);
					return Ok();
				case "savedeck":
				case "debug/savedeck":
					int[][] decks = JsonMapper.ToObject<int[][]>(f["decks"]);
					if (decks.Any(d => d.Any(no => no != 0 && !u.units.Exists(x => x.no == no))))
					{
						return Fail;
					}
					u.decks = decks;
					u.curDeck = Int(f, "curdeck");
					return Ok();
				case "debug/modunit/level":
				case "debug/modunit/skilllevel":
				case "debug/modunit/abilitylevel":
				case "debug/addlimitedpoint":
					if (m == null)
					{
						return Fail;
					}
					if (path.EndsWith("/level")) SetLevel(m, Int(f, "level"));
					if (path.EndsWith("skilllevel")) m.uslv = Int(f, "slevel");
					if (path.EndsWith("abilitylevel")) m.ablv = Int(f, "alevel");
					if (path.EndsWith("point")) m.lpt = Int(f, "point");
					return Ok();

				// Aura books.
				case "debug/aurabook/add":
					int book = Int(f, "id");
					if (!master["auraBooks"].Cast<JsonData>().Any(b => (int)b["id"] == book))
					{
						return Fail;
					}
					u.books[book] = u.books.GetValueOrDefault(book) + Int(f, "count");
					return Ok();
				case "debug/aurabook/delete":
					u.books.Clear();
					return Ok();
				case "debug/user/resetaurabookmax":
					u.bmax = BookSlots;
					return Ok();

				// The user's values.
				case "debug/modrank":
					int rank = Int(f, "rank");
					if (rank < 1 || rank > master["rankExp"].Count)
					{
						return Fail;
					}
					u.rank = rank;
					u.exp = 0;
					u.sta = MaxStamina(rank);
					u.staTime = Now();
					return RankReply(u);
				case "debug/modExp":
					u.exp = Int(f, "exp");
					return RankReply(u);
				case "debug/user/modring":
					u.ring = Int(f, "ring");
					return Ok("ring", u.ring);
				case "debug/user/modstamina":
					u.sta = Int(f, "st");
					u.staTime = Now();
					return Ok("st", u.sta, "st_time", u.staTime);
				case "debug/staminaMax":
					u.sta = MaxStamina(u.rank);
					u.staTime = Now();
					return Ok();
				case "debug/modFriendPoint":
					u.fp = Int(f, "fp");
					return Ok("fp", u.fp);
				case "debug/addFriendPoint":
					u.fp += FriendPointStep;
					return Ok();
				case "debug/modJewel":
					u.jewel = Int(f, "num");
					return Ok("jewel", u.jewel);
				case "debug/modjem":
					u.normal += Int(f, "normal");
					u.rare += Int(f, "rare");
					u.special += Int(f, "special");
					return Ok("normal", u.normal, "rare", u.rare, "special", u.special);
				case "debug/modbattleticket":
					u.bt = Int(f, "bt");
					return Ok("bt", u.bt);
				case "debug/extendUnitMax":
					u.umax += UnitSlotStep;
					return Ok();
				case "debug/user/logincount":
					u.loginCount = Int(f, "cnt");
					return Ok();
				case "debug/user/continuouslogincount":
					u.continuousLoginCount = Int(f, "cnt");
					return Ok();
				case "debug/user/alterlogintime":
					u.lastLogin -= Int(f, "diff");
					return Ok();
				case "debug/deletebirth":
					u.birth = string.Empty;
					return Ok();
				case "debug/deletemonthlyamount":
					u.monthlyAmount = 0;
					return Ok();
				case "debug/cache/clearakey":
				case "debug/cache/clearuserdata":
					// This server keeps no cache: nothing to clear.
					return Ok();
				case "debug/user/delete":
					users.Remove(u.id);
					users.Values.ToList().ForEach(x => x.friends.Remove(u.id));
					return Ok();

				// Arena.
				case "arena/info":
					return arena ? Ok("aid", data.arena.aid, "bp", u.arenaPoints.GetValueOrDefault(data.arena.aid)) : Ok("aid", -1, "bp", 0);
				case "debug/modbattlepoint":
					if (!arena || Int(f, "aid") != data.arena.aid)
					{
						return Fail;
					}
					u.arenaPoints[data.arena.aid] = Int(f, "bp");
					return Ok();
				case "debug/deletearenaachieve":
					u.arenaAchievements.Clear();
					return Ok();

				// Friends.
				case "debug/friend/create":
					User test = NewUser();
					test.name = "TEST_" + test.id;
					JsonData leader = master["units"].Cast<JsonData>().First(x => (bool)x["battle"]);
					test.decks[0][0] = AddUnit(test, leader, 1, 1, 0, 0).no;
					test.friends.Add(u.id);
					u.friends.Add(test.id);
					return Ok("friend_name", test.name);
				case "debug/friend/modrank":
					if (friend == null || Int(f, "rank") < 1 || Int(f, "rank") > master["rankExp"].Count)
					{
						return Fail;
					}
					friend.rank = Int(f, "rank");
					return Ok();
				case "debug/friend/modacctime":
					if (friend == null)
					{
						return Fail;
					}
					friend.lastLogin = Int(f, "acctime");
					return Ok();

				// Dungeons and hunter missions.
				case "dungeon/list":
					return DungeonList(u);
				case "debug/dungeon/normal":
					return SetProgress(Normal, f, ref u.normalProgress);
				case "debug/dungeon/hard":
					return SetProgress(Hard, f, ref u.hardProgress);
				case "debug/dungeon/special":
					int stage = Int(f, "stage");
					if (!Stages(Event).Exists(s => s[0] == Int(f, "dungeon") && s[1] == stage))
					{
						return Fail;
					}
					if (Int(f, "clear") != 0) u.specialClears.Add(stage); else u.specialClears.Remove(stage);
					return Ok();
				case "huntermission/info":
					return Ok("missions", data.missions.Select(x => new Dictionary<string, object> { { "id", x.id }, { "category", x.category },
						{ "title", x.title }, { "state", u.missions.GetValueOrDefault(x.id) } }).ToList());
				case "debug/huntermission/reset":
					return SetMissions(u, f["category"], 0);
				case "debug/huntermission/complete":
					return SetMissions(u, f["category"], 1);
				case "debug/huntermission/resetdungeon":
					if (!data.missions.Exists(x => x.id == Int(f, "dungeonId")))
					{
						return Fail;
					}
					u.missions[Int(f, "dungeonId")] = 0;
					return Ok();
			}
			return Fail;
		}
	}
}
