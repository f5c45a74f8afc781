/*
 * Quest and achievement records: main quest definitions with rewards and goals, claimed flags and
 * current values keyed by achievement id or type, and two bundles that group them for a single
 * response.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class C_MainQuestDetails
{
    public string Id {get;set;}
    public string Type {get;set;}
    public bool HasMedal {get;set;}
    public int Reward_Gem {get;set;}
    public int Reward_Oil {get;set;}
    public int Reward_Metal {get;set;}
    /// <summary>
    /// GoalValue and C_AchivementValue.Value are long, unlike the int rewards, so they can hold
    /// values beyond the int range.
    /// </summary>
    public long GoalValue {get;set;}
    public int Order {get;set;}
    public int Goal_StorageLevel;
    public int Goal_MetalColector;
    public int Goal_OilColector;
    public int Goal_AmmoShop;
    public int Goal_TankShop;
}

[Serializable]
public class C_AchivementRewardClaimed
{
    public string AchivementId {get;set;}
    public bool Claimed {get;set;}
}

[Serializable]
public class C_AchivementValue
{
    public string AchivementType {get;set;}
    public long Value {get;set;}
}

[Serializable]
public class C_GetQuestCompleteData
{
    public C_Quest[] quests;
    public DateTime endTime;
    public C_CoinChest coinChestData;
    public C_AllDailyGifts dailyGifts;
}

[Serializable]
public class C_GetAchivementsData
{
    public List<C_AchivementRewardClaimed> claimedList;
    public List<C_AchivementValue> achivementsValueList;
}
