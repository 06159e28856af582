using System;

// Orders owned units and shows the value each order is by.
public class SortUnit
{
	public class UnitInfo
	{
		public MemberInfo mi;
		public bool isUseNowDeck;

		// isUseNowDeck: the member is in the current deck.
		public UnitInfo(MemberInfo mi)
		{
			this.mi = mi;
			PlayerInfo player = GlobalObject.instance.playerInfo;
			isUseNowDeck = Array.IndexOf(player.deck[player.teamIndex].deck, mi.no) >= 0;
		}
	}

	public class SortArg
	{
		// Indexed by SortType.
		public static string[] SORT_NAME = { "番号", "ＨＰ", "攻撃", "回復", "速さ", "射程", "タイプ", "系統" };

		// Indexed by SortType: by number; stats highest first; type and attribute in their order.
		// Ties go by number.
		public static Comparison<UnitInfo>[] UnitComparison =
		{
			(x, y) => x.mi.no - y.mi.no,
			(x, y) => Descending(x, y, SortType.Hp),
			(x, y) => Descending(x, y, SortType.AtkPow),
			(x, y) => Descending(x, y, SortType.Recovery),
			(x, y) => Descending(x, y, SortType.AtkSpeed),
			(x, y) => Descending(x, y, SortType.AtkRange),
			(x, y) => Ascending(x, y, SortType.Type),
			(x, y) => Ascending(x, y, SortType.Attr),
		};

		// Every order is available.
		public static SortType CheckSortUnit(SortType sortType)
		{
			return sortType;
		}

		public static string GetString(UnitInfo info, SortType sortType, HomeManager.PageViewUnit.Type viewType)
		{
			return GetValue(info, sortType).ToString();
		}

		// The unit's stat that the order is by; the member's number for No.
		static int GetValue(UnitInfo info, SortType sortType)
		{
			Unit unit = GlobalObject.instance.GetUnit(info.mi.unitId);
			switch (sortType)
			{
				case SortType.Hp: return unit.hp;
				case SortType.AtkPow: return unit.atkPow;
				case SortType.Recovery: return unit.recovery;
				case SortType.AtkSpeed: return unit.atkSpeed;
				case SortType.AtkRange: return unit.atkRange;
				case SortType.Type: return unit.type;
				case SortType.Attr: return unit.attr;
				default: return info.mi.no;
			}
		}

		static int Ascending(UnitInfo x, UnitInfo y, SortType sortType)
		{
			int c = GetValue(x, sortType).CompareTo(GetValue(y, sortType));
			return c != 0 ? c : x.mi.no - y.mi.no;
		}

		static int Descending(UnitInfo x, UnitInfo y, SortType sortType)
		{
			int c = GetValue(y, sortType).CompareTo(GetValue(x, sortType));
			return c != 0 ? c : x.mi.no - y.mi.no;
		}

		public enum SortType
		{
			No,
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
