/*
 * Describes a chest type and its per-arena contents, each giving oil and metal ranges as from/to
 * pairs plus ammo and resource counts.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class C_ArenaChest
{
    public ChestType chestType {get;set;}
    public List<C_ChestContent> contents = new List<C_ChestContent>();
}

[Serializable]
public class C_ChestContent
{
    public int arena {get;set;}
    public int fromOil {get;set;}
    public int toOil {get;set;}
    public int fromMetal {get;set;}
    public int toMetal {get;set;}
    public int ammoCount {get;set;}
    public int resCount {get;set;}
}
