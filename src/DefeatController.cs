using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The defeat panel, also shown for a draw (isEquals): the cups won and the trophy change. A tap
/// on it leaves the battle through LastClick.
/// </summary>
public class DefeatController : MonoBehaviour
{
    public GameObject[] medals;
    public GameObject defeatTitle;
    public GameObject drawTitle;
    public Text txtTrophy;

    public Action LastClick;

    /// <summary>
    /// The trophy change shown is the result's (the callers pass 0 for deltaTrophy and
    /// totalTrophy).
    /// </summary>
    public void Show(int medalCount, int deltaTrophy, int totalTrophy, C_GameResult res, bool isEquals)
    {
        gameObject.SetActive(true);
        defeatTitle.SetActive(!isEquals);
        drawTitle.SetActive(isEquals);
        for (int i = 0; i < medals.Length; i++)
            medals[i].SetActive(i < medalCount);
        txtTrophy.text = (res.Trophy > 0 ? "+" : "") + res.Trophy;
    }

    public void Click()
    {
        if (LastClick != null)
            LastClick();
    }
}
