using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DebugPageTaskUtil
{
	public static class DebugPageTaskUtility
	{
		public static IEnumerator Continues(IEnumerator first, IEnumerator second) { throw new System.NotImplementedException(); }
		public static IEnumerator Continues(IEnumerator first, Action second) { throw new System.NotImplementedException(); }
		public static IEnumerator Timeout(IEnumerator task, IEnumerator next, float seconds) { throw new System.NotImplementedException(); }
	}
	public class AsyncTask<T>
	{
		public bool isDone;
		public string error;
		public T result;
		public Func<IEnumerator> taskCreator;
		public static AsyncTask<T> CreateDoWhile(Func<IEnumerator> body, Func<bool> condition) { throw new System.NotImplementedException(); }
	}
	public static class Task
	{
		public static IEnumerator TaskWaitAppNetIsDone() { throw new System.NotImplementedException(); }
		public static AsyncTask<bool> CreateAsyncTaskAddMultiUnits(List<UnitData> units) { throw new System.NotImplementedException(); }
		public static AsyncTask<bool> CreateAsyncTaskAddMultiAuraBooks(List<AuraBookData> auraBooks) { throw new System.NotImplementedException(); }
		public static AsyncTask<bool> CreateAsyncTaskSellUnit(int no) { throw new System.NotImplementedException(); }
		public static AsyncTask<bool> CreateAsyncTaskDeleteUnits() { throw new System.NotImplementedException(); }
		public static AsyncTask<bool> CreateAsyncTaskGetData() { throw new System.NotImplementedException(); }
		public class UnitData
		{
			public UnitData(int unitId, int level, int skillLevel, int abilityLevel, int limitedPoint) { }
		}
		public class AuraBookData
		{
			public AuraBookData(int auraBookId, int count) { }
		}
	}
}
