using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using LitJson;

namespace DebugPageTaskUtil
{
	/// <summary>
	/// Joins enumerators. They step their parts by hand and hand on what the parts yield, so they
	/// also run when a caller steps them with MoveNext instead of StartCoroutine.
	/// </summary>
	public static class DebugPageTaskUtility
	{
		public static IEnumerator Continues(IEnumerator first, IEnumerator second)
		{
			while (first.MoveNext())
			{
				yield return first.Current;
			}
			while (second.MoveNext())
			{
				yield return second.Current;
			}
		}

		public static IEnumerator Continues(IEnumerator first, Action second)
		{
			while (first.MoveNext())
			{
				yield return first.Current;
			}
			second();
		}

		/// <summary>
		/// Runs task until it ends. If it is still running after seconds, it is left and next runs
		/// instead (DebugPageFriendEdit's resync: run after every task it would reset the dials that
		/// TaskOnApplyLeader applies next).
		/// </summary>
		public static IEnumerator Timeout(IEnumerator task, IEnumerator next, float seconds)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (task.MoveNext())
			{
				if (clock.Elapsed.TotalSeconds >= seconds)
				{
					while (next.MoveNext())
					{
						yield return next.Current;
					}
					yield break;
				}
				yield return task.Current;
			}
		}
	}

	/// <summary>
	/// A task the caller starts with taskCreator(); isDone turns true when it has ended, error is
	/// set when it failed.
	/// </summary>
	public class AsyncTask<T>
	{
		public bool isDone;
		public string error;
		public T result;
		public Func<IEnumerator> taskCreator;

		/// <summary>Runs body, and again while condition holds after it.</summary>
		public static AsyncTask<T> CreateDoWhile(Func<IEnumerator> body, Func<bool> condition)
		{
			AsyncTask<T> task = new AsyncTask<T>();
			task.taskCreator = () => TaskDoWhile(task, body, condition);
			return task;
		}

		private static IEnumerator TaskDoWhile(AsyncTask<T> task, Func<IEnumerator> body, Func<bool> condition)
		{
			do
			{
				IEnumerator routine = body();
				while (routine.MoveNext())
				{
					yield return routine.Current;
				}
			}
			while (condition());
			task.isDone = true;
		}
	}

	/// <summary>
	/// Debug requests for the player's own data. Each task sends its requests one after the other
	/// (the first refused one ends them), then fetches the player data so playerInfo shows the result.
	/// </summary>
	public static class Task
	{
		public static IEnumerator TaskWaitAppNetIsDone()
		{
			while (!GlobalObject.instance.net.isDone)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Loads what the dungeon pages read and the game has loaded before it opens the debug menu:
		/// the hunter mission info and the dungeon lists, applied as those pages apply them.
		/// </summary>
		public static IEnumerator TaskLoadDungeonInfo()
		{
			GlobalObject go = GlobalObject.instance;
			go.net.StartHxMInfo();
			yield return TaskWaitAppNetIsDone();
			go.hxmManagerInfo = new HunterMissionManageInfo();
			go.ApplyHxMInfo(go.net.resHxMInfo);
			go.net.StartDungeonList(DungeonType.All);
			yield return TaskWaitAppNetIsDone();
			if (go.net.phase != Phase.Error)
			{
				go.playerInfo.stageClearInfos.Clear();
				go.ApplyDungeonListAll(go.net.resDungeonListAll);
				go.playerInfo.Save();
			}
		}

		/// <summary>One debug/addunit per unit. A given hash gets "success" and "resData" (the last added ResUnit).</summary>
		public static AsyncTask<bool> CreateAsyncTaskAddMultiUnits(List<UnitData> units, Hashtable hash = null)
		{
			AppNet net = GlobalObject.instance.net;
			AsyncTask<bool> task = Create(units.ConvertAll<Func<DebugRequest>>(u => () => net.ReadyDebugJSON("addunit")
				.AddParam("unitId", u.unitId)
				.AddParam("level", u.level)
				.AddParam("slevel", u.skillLevel)
				.AddParam("alevel", u.abilityLevel)
				.AddParam("lpt", u.limitedPoint)),
				res =>
				{
					if (hash != null)
					{
						hash["resData"] = JsonMapper.ToObject<ResUnit>(JsonMapper.ToObject(((ResDebugJSON)res).json)["units"][0].ToJson());
					}
				});
			if (hash != null)
			{
				Func<IEnumerator> send = task.taskCreator;
				task.taskCreator = () => DebugPageTaskUtility.Continues(send(), () => { hash["success"] = task.result; });
			}
			return task;
		}

		public static AsyncTask<bool> CreateAsyncTaskAddMultiAuraBooks(List<AuraBookData> auraBooks)
		{
			AppNet net = GlobalObject.instance.net;
			return Create(auraBooks.ConvertAll<Func<DebugRequest>>(b => () => net.ReadyDebugJSON("aurabook/add")
				.AddParam("id", b.auraBookId)
				.AddParam("count", b.count)));
		}

		public static AsyncTask<bool> CreateAsyncTaskSellUnit(int no)
		{
			AppNet net = GlobalObject.instance.net;
			return Create(new List<Func<DebugRequest>> { () => net.ReadyDebugJSON("unit/sell", false).AddParam("no", no) });
		}

		public static AsyncTask<bool> CreateAsyncTaskDeleteUnits()
		{
			AppNet net = GlobalObject.instance.net;
			return Create(new List<Func<DebugRequest>> { () => net.ReadyDebugJSON("deleteUnits") });
		}

		public static AsyncTask<bool> CreateAsyncTaskGetData()
		{
			return Create(new List<Func<DebugRequest>>());
		}

		private static AsyncTask<bool> Create(List<Func<DebugRequest>> requests, Action<ResBase> onReply = null)
		{
			AsyncTask<bool> task = new AsyncTask<bool>();
			task.taskCreator = () => Send(task, requests, onReply);
			return task;
		}

		private static IEnumerator Send(AsyncTask<bool> task, List<Func<DebugRequest>> requests, Action<ResBase> onReply)
		{
			AppNet net = GlobalObject.instance.net;
			foreach (Func<DebugRequest> request in requests)
			{
				while (net.state == Net.State.Wait)
				{
					yield return null;
				}
				request().Run(res =>
				{
					if (res.res != 0)
					{
						task.error = "NET ERR res:" + res.res;
					}
					else if (onReply != null)
					{
						onReply(res);
					}
				});
				while (net.state == Net.State.Wait)
				{
					yield return null;
				}
				if (task.error != null)
				{
					break;
				}
			}
			net.StartGetPlayerData();
			while (net.state == Net.State.Wait)
			{
				yield return null;
			}
			if (task.error == null && net.state != Net.State.Succeeded)
			{
				task.error = "NET ERR getdata";
			}
			task.result = task.error == null;
			task.isDone = true;
		}

		public class UnitData
		{
			public int unitId;
			public int level;
			public int skillLevel;
			public int abilityLevel;
			public int limitedPoint;

			public UnitData(int unitId, int level, int skillLevel, int abilityLevel, int limitedPoint)
			{
				this.unitId = unitId;
				this.level = level;
				this.skillLevel = skillLevel;
				this.abilityLevel = abilityLevel;
				this.limitedPoint = limitedPoint;
			}
		}

		public class AuraBookData
		{
			public int auraBookId;
			public int count;

			public AuraBookData(int auraBookId, int count)
			{
				this.auraBookId = auraBookId;
				this.count = count;
			}
		}
	}
}
