using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The achievements tab of the quest dialog. It lists each achievement counter with its value,
/// then each achievement the player has reached, with a claim button while its reward is not
/// taken. A claim is sent as OpenMainQuest; the reward arrives in the menu's
/// openMainQuestComplete. Each row is a copy of rowPrefab: a Text and a Button.
/// </summary>
public class AchivementsPanel : MonoBehaviour
{
    public GameObject rowPrefab;
    public Transform rowsLocation;

    private List<GameObject> rows = new List<GameObject>();
    private SignalRConnectionController socket;

    public void Initial(List<C_AchivementValue> values, List<C_AchivementRewardClaimed> claimed, SignalRConnectionController _socket)
    {
        socket = _socket;
        foreach (GameObject row in rows)
        {
            Destroy(row);
        }
        rows.Clear();

        foreach (C_AchivementValue counter in values)
        {
            AddRow(counter.AchivementType + ": " + counter.Value).gameObject.SetActive(false);
        }
        foreach (C_AchivementRewardClaimed achivement in claimed)
        {
            Button btnClaim = AddRow(achivement.AchivementId);
            btnClaim.gameObject.SetActive(!achivement.Claimed);
            btnClaim.onClick.AddListener(() => Claim(achivement, btnClaim));
        }
    }

    /// <summary>
    /// The rows are made while the achievements tab may still be hidden.
    /// </summary>
    Button AddRow(string text)
    {
        GameObject row = Instantiate(rowPrefab, rowsLocation);
        row.GetComponentInChildren<Text>(true).text = text;
        rows.Add(row);
        return row.GetComponentInChildren<Button>(true);
    }

    /// <summary>
    /// The achievement is marked taken only when the claim was sent. The menu keeps its own list
    /// for the quests badge, so the same achievement is marked there too.
    /// </summary>
    void Claim(C_AchivementRewardClaimed achivement, Button btnClaim)
    {
        if (!socket.OpenMainQuest(achivement.AchivementId))
        {
            MessaageManager.instance.Show(MessageId.ConnectionError);
            return;
        }
        achivement.Claimed = true;
        btnClaim.gameObject.SetActive(false);

        List<C_AchivementRewardClaimed> menuList = UIController.instance.Achivements;
        if (menuList != null)
        {
            C_AchivementRewardClaimed menuEntry = menuList.Find(x => x.AchivementId == achivement.AchivementId);
            if (menuEntry != null)
            {
                menuEntry.Claimed = true;
            }
        }
        UIController.instance.ShowAchivementNotifications();
    }
}
