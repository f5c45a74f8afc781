/*
 * Plain serializable records: an arena's limits, reward and three bombardment types, and a rage
 * level spanning a From–To range.
 */
using System;

[Serializable]
public class C_Arena
{
    public int Id {get;set;}
    public int Max {get;set;}
    public int DestroyReward {get;set;}
    public int BombardmentType1 {get;set;}
    public int BombardmentType2 {get;set;}
    public int BombardmentType3 {get;set;}
}

[Serializable]
public class C_RageLevel
{
    public int Level {get;set;}
    public int From {get;set;}
    public int To {get;set;}
}
