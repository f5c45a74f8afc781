using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The victory panel: the cups won, the trophy change, the metal and the chest earned. A tap on
/// it leaves the battle through LastClick.
/// </summary>
public class WinnerController : MonoBehaviour
{
    public GameObject[] medals;
    public Text txtTrophy;
    public Text txtMetal;
    public Text txtChest;

    public SignalRConnectionController socket;
    public Action LastClick;

    /// <summary>
    /// The trophy change shown is the result's (the callers pass 0 for deltaTrophy and
    /// totalTrophy).
    /// </summary>
    public void Show(int medalCount, int deltaTrophy, int totalTrophy, C_GameResult res)
    {
        gameObject.SetActive(true);
        for (int i = 0; i < medals.Length; i++)
            medals[i].SetActive(i < medalCount);
        txtTrophy.text = (res.Trophy > 0 ? "+" : "") + res.Trophy;
        txtMetal.text = res.MetalReward.ToString();
        txtChest.text = res.ChestDetail != null ? MessaageManager.GetChestName((int)res.ChestType - 1) : "";
    }

    public void Click()
    {
        if (LastClick != null)
            LastClick();
    }
}
