/*
 * Carries the player's details as plain public fields that System.Text.Json fills from the
 * server's reply; this works because SignalRConnectionController.SetJsonOptions turns on field
 * support. The strings start as "" and Inbox starts as an empty list, so a field the reply leaves
 * out keeps that value rather than null. An explicit null in the JSON still replaces it. Metal and
 * Oil are doubles, while every other amount is an int.
 */
using System.Collections.Generic;

/// <summary>
/// The player's details as the server sends them when the main menu asks for them.
/// </summary>
[System.Serializable]
public class C_PlayerInfo
{
    public string DisplayName = "";
    public string Gmail = "";
    public int Avatar;
    public int Level;
    public int Exp;
    public int Trophy;
    public int Arena;
    public int WinsCount;
    public int TutorialStep;
    public int TankModel;
    public int TankLevel;
    public int SelectedChestType;

    public double Metal;
    public double Oil;
    public int Gem;
    /// <summary>
    /// This field is read case-insensitively, so a JSON key of either "coin" or "Coin" fills it.
    /// </summary>
    public int coin;
    public int MetalPerGem;
    public int OilPerGem;

    public int StorageLevel;
    public int TankShopLevel;
    public int AmmoShopLevel;
    public int OilCollectorLevel;
    public int MetalCollectorLevel;
    public int CollectedMetal;
    public int CollectedOil;

    public int Res_GunPowder;
    public int Res_SteelFoil;
    public int Res_Wood;
    public int Res_Stone;
    public int Res_ChemicalMaterials;
    public int Res_Battery;
    public int Res_GearWheel;
    public int Res_Uranium;
    public int Res_Chip;
    public int Res_Talisman;
    public int Res_Pellet;
    public int Res_Rope;
    public int Res_Screw;
    public int Res_Fire;
    public int Res_Wick;
    public int Res_Gas;
    public int Res_Wire;
    public int Res_C4;
    public int Res_Amber;

    /// <summary>
    /// A reply with no Inbox key leaves this as an empty list; an explicit null replaces it.
    /// </summary>
    public List<C_Inbox> Inbox = new List<C_Inbox>();
}
