using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SortUnit
{
	public class UnitInfo
	{
		public UnitInfo(MemberInfo mi) { }
		public MemberInfo mi;
		public bool isUseNowDeck;
	}
	public class SortArg
	{
		public static string[] SORT_NAME;
		public static Comparison<UnitInfo>[] UnitComparison;
		public static SortType CheckSortUnit(SortType sortType) { throw new System.NotImplementedException(); }
		public static string GetString(UnitInfo info, SortType sortType, HomeManager.PageViewUnit.Type viewType) { throw new System.NotImplementedException(); }
		public enum SortType
		{
			Hp,
			AtkPow,
			Recovery,
			AtkSpeed,
			AtkRange,
			Type,
			Attr,
		}
	}
}
