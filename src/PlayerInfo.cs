using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerInfo
{
	public string ckey { get; }
	public string birthDay2 { get; set; }
	public void Save() { }
	public int rank { get; set; }
	public int exp { get; set; }
	public int stamina { get; set; }
	public int lastStaminaTime { get; set; }
	public int money { get; set; }
	public int friendPoint { get; set; }
	public int gem { get; set; }
	public int normalGem { get; set; }
	public int rareGem { get; set; }
	public int specialGem { get; set; }
	public int arenaTicket { get; set; }
	public int memberSlotCount { get; }
	public int auraBookSlotCount { get; }
	public int teamIndex { get; set; }
	public int GetNeedExp() { throw new System.NotImplementedException(); }
	public int GetStamina() { throw new System.NotImplementedException(); }
	public List<int> knownIds { get; }
	public List<int> favoriteUnits { get; }
	public List<int> newUnits { get; }
	public List<FriendInfo> friends { get; }
	public List<object> stageClearInfos { get; }
	public Dictionary<string, MemberInfo> members { get; }
	public MemberInfo GetMember(int no) { throw new System.NotImplementedException(); }
	public List<Deck> deck { get; }
	public List<AuraBookInfo> auraBooks { get; }
}
public class PlayerParamInfo
{
	public int maxRank { get; }
}
public class FriendInfo
{
	public int userId;
	public string name;
	public int rank;
	public int lastPlayTime;
}
public class MemberInfo
{
	public int no;
	public int unitId;
	public int level;
	public int exp;
	public int skillLevel;
	public int abilityLevel;
	public int lpt;
	public MemberInfo Clone() { throw new System.NotImplementedException(); }
}
public class Deck
{
	public int[] deck;
}
public class AuraBookInfo
{
	public int possess;
}
