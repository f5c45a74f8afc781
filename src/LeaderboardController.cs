using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The leaderboard tab of the arena dialog. Each time it is shown it logs in to the leaderboard
/// service, asks the player's rank, then the top list, and makes a row per player from rowPrefab
/// (rank, name, clan, trophies): the first three in their colours, the player's own rank in its
/// colour. A failure on the way shows its error instead of the rows. btnResetGifts asks the game
/// server for the gems each place wins at the leaderboard's reset and shows them in DialogResetGifts.
/// </summary>
public class LeaderboardController : MonoBehaviour
{
    public GameObject rowPrefab;
    public Transform rowsLocation;
    public Text txtError;
    public Button btnResetGifts;
    public int count = 100;

    private List<GameObject> rows = new List<GameObject>();

    void Start()
    {
        btnResetGifts.onClick.AddListener(btnResetGifts_Click);
    }

    void btnResetGifts_Click()
    {
        SignalRConnectionController.instance.getResetGiftsComplete = ShowResetGifts;
        SignalRConnectionController.instance.GetResetGifts();
    }

    void ShowResetGifts(C_ResetGift gifts)
    {
        DialogResetGifts dialog = DialogManager.instance.Show("DialogResetGifts");
        dialog.gifts = gifts;
    }

    void OnEnable()
    {
        foreach (GameObject row in rows)
        {
            Destroy(row);
        }
        rows.Clear();
        txtError.text = "";

        RenterixBacktory backtory = RenterixBacktory.Instance;
        StartCoroutine(backtory.Login(SharedInfo.playerInfo.PlayerID, "", () =>
            StartCoroutine(backtory.GetMuRank("TopTrophy", myRank =>
                StartCoroutine(backtory.GetLeaderboard("TopTrophy", count, list => ShowRows(list, myRank), ShowError)),
                ShowError)),
            ShowError));
    }

    void ShowRows(List<C_LeaderBoard> list, int myRank)
    {
        Color[] topColors = { GameColors.leaderboardRow_Rank1, GameColors.leaderboardRow_Rank2, GameColors.leaderboardRow_Rank3 };
        for (int i = 0; i < list.Count; i++)
        {
            int rank = i + 1;
            GameObject row = Instantiate(rowPrefab, rowsLocation);
            row.transform.Find("txtRank").GetComponent<Text>().text = rank.ToString();
            row.transform.Find("txtName").GetComponent<Text>().text = list[i].DisplayName;
            row.transform.Find("txtClan").GetComponent<Text>().text = list[i].ClanName;
            row.transform.Find("txtTrophy").GetComponent<Text>().text = list[i].scores[0].ToString();
            if (rank == myRank)
            {
                row.GetComponent<Image>().color = GameColors.leaderboardRow_MyRank;
            }
            else if (rank <= topColors.Length)
            {
                row.GetComponent<Image>().color = topColors[i];
            }
            rows.Add(row);
        }
    }

    void ShowError(string error)
    {
        txtError.text = error;
    }
}
