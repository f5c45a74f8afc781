/*
 * Serializable records exchanged around matches and the shop: a match result with chest and ammo
 * rewards, chest previews with odds fields, shop slots, bundles, quests, levels, deferred
 * upgrades, bombs, leaderboard rows, reset gifts, previous winners, gem orders and coin chests.
 * Nesting runs from C_GameResult to C_ChestDetail to arrays of C_ChestAmmo and
 * C_ChestAmmoResource, and C_ShopDetail groups C_ChestPreview, C_ShopAmmo and C_ShopPack slots.
 * Many classes mix public fields with auto-properties, so which members get written depends on the
 * serializer used.
 */
using System;

[Serializable]
public class C_GameResult {
    public int WinnerTeam { get; set; }
    public int Cup { get; set; }
    public ChestType ChestType { get; set; }
    public int Trophy { get; set; }
    public int MetalReward { get; set; }
    public C_ChestDetail ChestDetail;
    public bool VideoRequire;
    /// <summary>
    /// AmmoReward is a separate array from ChestDetail.ChestAmmo, though both hold C_ChestAmmo
    /// entries.
    /// </summary>
    public C_ChestAmmo[] AmmoReward;
}

[Serializable]
public class C_ChestDetail {
    public int ChestId { get; set; }
    public int Metal { get; set; }
    public int Oil { get; set; }
    public int Gem { get; set; }
    public C_ChestAmmo[] ChestAmmo;
    public C_ChestAmmoResource[] ChestAmmoResource;
}

[Serializable]
public class C_BundleDetails
{
    /// <summary>
    /// BundleId starts as "Arena2" unless overwritten; chestDetail nests a full chest so a bundle
    /// can carry chest contents alongside its flat currency amounts.
    /// </summary>
    public string BundleId = "Arena2";
    public int Metal { get; set; }
    public int Oil { get; set; }
    public int Gem { get; set; }
    public C_ChestDetail chestDetail { get; set; }
    public int TankId { get; set; }
    public int tankLevel { get; set; }
    public int status { get; set; }
    public string purchase_token { get; set; }
}

[Serializable]
public class C_ChestAmmo {
    public int AmmoId { get; set; }
    public int Count { get; set; }
    public int PowerType { get; set; }
}

[Serializable]
public class C_ChestAmmoResource {
    public int ResourceId { get; set; }
    public int Count { get; set; }
    public AmmoResourceType Type { get; set; }
    public string Name;
}

[Serializable]
public class C_ChestPreview {

    public int Id;
    public int GemRequire { get; set; }
    public int MyProperty { get; set; }
    public ChestType chestType { get; set; }
    public int FromMetal { get; set; }
    public int ToMetal { get; set; }

    public int FromOil { get; set; }
    public int ToOil { get; set; }
    public int AmmoCount { get; set; }
    /// <summary>
    /// ResourceCount and the resource probability fields below are plain fields, while the ammo
    /// odds around them are properties.
    /// </summary>
    public int ResourceCount;

    public int ProbabilityRareResource;
    public int ProbabilityRareResourceCount;
    public int ProbabilityScarceResource;
    public int ProbabilityScarceResourceCount;
    public int AbsolutelyRareResource;
    public int AbsolutelyScarceResource;

    public int AbsolutelyGoodAmmo { get; set; }
    public int AbsolutelyBestAmmo { get; set; }
    public int ProbabilityGoodAmmoCount { get; set; }
    public int ProbabilityGoodAmmo { get; set; }
    public int ProbabilityBestAmmoCount { get; set; }
    public int ProbabilityBestAmmo { get; set; }

    /// <summary>
    /// Lists only the ammo-related members, one name: value pair per line separated by \n; metal,
    /// oil, gem and resource fields do not appear.
    /// </summary>
    public override string ToString() {
        return "AbsolutelyGoodAmmo: " + AbsolutelyGoodAmmo
        + "\nAbsolutelyBestAmmo: " + AbsolutelyBestAmmo
        + "\nAmmoCount: " + AmmoCount
        + "\nProbabilityGoodAmmoCount: " + ProbabilityGoodAmmoCount
        + "\nProbabilityGoodAmmo: " + ProbabilityGoodAmmo
        + "\nProbabilityBestAmmoCount: " + ProbabilityBestAmmoCount
        + "\nProbabilityBestAmmo: " + ProbabilityBestAmmo;
    }
}

[Serializable]
public class C_ShopAmmo {
    public int Id;
    public int Count;
    public int PowerType;
    public int Price;
}

[Serializable]
public class C_ShopPack {
    public int Id;
    public int Count;
    public int Price;
    public int OriginalPrice { get; set; }
}

[Serializable]
public class C_ShopDetail {
    /// <summary>
    /// Exactly three chest slots, three paid ammo, three video ammo, six gem packs and three each
    /// of oil and metal packs, as named fields rather than arrays.
    /// </summary>
    public C_ChestPreview chest1;
    public C_ChestPreview chest2;
    public C_ChestPreview chest3;

    /// <summary>
    /// RemainingTime_DOT and RemainingTime_VideoAmmo are DateTime points, not durations.
    /// </summary>
    public DateTime RemainingTime_DOT;
    public DateTime RemainingTime_VideoAmmo;
    public C_ShopAmmo ammo1;
    public C_ShopAmmo ammo2;
    public C_ShopAmmo ammo3;
    public C_ShopAmmo videoAmmo1;
    public C_ShopAmmo videoAmmo2;
    public C_ShopAmmo videoAmmo3;

    public C_ShopPack gemPack1;
    public C_ShopPack gemPack2;
    public C_ShopPack gemPack3;
    public C_ShopPack gemPack4;
    public C_ShopPack gemPack5;
    public C_ShopPack gemPack6;

    public C_ShopPack oilPack1;
    public C_ShopPack oilPack2;
    public C_ShopPack oilPack3;

    public C_ShopPack metalPack1;
    public C_ShopPack metalPack2;
    public C_ShopPack metalPack3;
}

[Serializable]
public class C_ArenaBundle {
    public string Id;
    public string Title;
    public string Type;
    public int Price;
    public DateTime RemainingTime;

    public int TankLevel;
    public int ChestId;
    public int Oil;
    public int Metal;
    public int Gem;
    public float ValueRate;
}

[Serializable]
public class C_Quest {
    public string name;
    public int value;
    public int gem;
    public int metal;
    public int oil;
    public int xp;
    public int MyValue;
    public int turn;
    public int Coin;
}

[Serializable]
public class C_Level {
    public string Name { get; set; }
    public int LLevel { get; set; }
    public int LMinValue { get; set; }
    public int LMaxValue { get; set; }
    public int MetalRequire { get; set; }
    public int OilRequire { get; set; }
    public int GemRequire { get; set; }
    /// <summary>
    /// PHUpdateTime and TRGemRequire are float while the other costs are int.
    /// </summary>
    public float PHUpdateTime { get; set; }
    public float TRGemRequire { get; set; }
    public int EarnXp { get; set; }
}

[Serializable]
public class C_DeferredUpdate {
    public string Name { get; set; }
    public int ObjectId { get; set; }
    public int UpLevel { get; set; }
    /// <summary>
    /// Records which object (ObjectId) goes to which level (UpLevel) and the DateTime in
    /// ExecuteUpdateDate.
    /// </summary>
    public DateTime ExecuteUpdateDate { get; set; }
}

[Serializable]
public class C_Bomb {
    public int posX { get; set; }
    public int type { get; set; }
    public int damage { get; set; }
}

[Serializable]
public class C_LeaderBoard {
    public string DisplayName = "";
    public string ClanName = "";
    public string DisplayId = "";
    public string userId = "";
    /// <summary>
    /// scores always starts as a three-element array; code indexing 0 to 2 relies on that unless a
    /// deserializer replaces it.
    /// </summary>
    public int[] scores = new int[3];
}

[Serializable]
public class C_ResetGift {
    public int gift1st;
    public int gift2ns;
    public int gift3th;
    public int gift4to10;
    public int gift10to100;
    public int giftOther;
    public int MinTrophy;
    public DateTime ResetTime;
}

[Serializable]
public class C_PreviousWinner {
    public int Trophy;
    public string DisplayName = "";
    public string DisplayId = "";
    public string ClanName = "";
}

[Serializable]
public class C_OrderGem {
    public int status;
    /// <summary>
    /// purchase_token starts empty rather than null, as do the string fields of the leaderboard and
    /// winner records.
    /// </summary>
    public string purchase_token = "";
    public int gem;
}

[Serializable]
public class C_CoinChest
{
    public int Coin {get;set;}
    public int CoinRequire {get;set;}
    public ChestType ChestType  {get;set;}
}
