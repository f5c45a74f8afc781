/*
 * Runs the quest screen. Start wires buttons and socket callbacks and requests quest data.
 * getQuestsComplete fills achievements, daily gifts and the coin chest bar; on its first call
 * only, it also fills the two daily quest slots and requests the player's quests.
 * getPlayerQuestComplete then marks finished quests. Once data has loaded, Update refreshes the
 * countdown and eases the chest bar toward the shared coin value. Opening the coins chest requests
 * quest data again, so the chest and gifts refresh while the dataRecieved flag keeps the quest
 * slots from being rebuilt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogQuest : Dialog
{
    public GameObject AchivementNotification;
    public Text AchivementNotificationText;
    public int completedQuestCount;
    public int completedAchivementsCount;
    public AchivementsPanel achivementsPanel;
    public DailyGiftButton btnDailyGift1;
    public DailyGiftButton btnDailyGift2;
    public DailyGiftButton btnDailyGift3;

    public Animator chestBarDisplayerAnimator;
    public ShopChestDisplayer chestDisplayer;
    public Button btnOpenChest;
    public GameObject[] chestIcons;
    public TwoPartBarController coinChestBar;
    public SignalRConnectionController socket;
    public Button tabDailyQuests;
    public Button tabAchivements;
    public GameObject panelDailyQuests;
    public GameObject panelAchivements;
    public QuestButton dQuest1;
    public QuestButton dQuest2;
    public QuestButton dQuest3;
    public Animator dailyGiftsPanelAnimator;

    public Text txtQuestEndTime;
    public CardDisplayer cardDisplayer;

    /// <summary>
    /// Set on the first quest reply; later replies skip filling the slots and requesting player
    /// quests.
    /// </summary>
    bool dataRecieved;
    ChestType chestType;

    DateTime questEndTime;
    /// <summary>
    /// Update does nothing until the first reply has set questEndTime and the bar.
    /// </summary>
    bool loaded = false;
    /// <summary>
    /// displayedValue is what the bar currently shows; coinValue is the target it moves toward.
    /// </summary>
    float displayedValue;
    float coinValue;

    // Start is called before the first frame update
    void Start()
    {
        // The badge appears only for a positive count.
        if (completedAchivementsCount > 0)
        {
            AchivementNotification.active = true;
            AchivementNotificationText.text = completedAchivementsCount.ToString();
        }
        else
        {
            AchivementNotification.active = false;
        }

        btnOpenChest.onClick.AddListener(btnOpenChest_Click);
        socket.openCoinsChestComplete = OpenCoinsChestComplete;
        // Both slots share one handler, which finds the slot by quest name.
        dQuest1.Click = dailyQuest_Click;
        dQuest2.Click = dailyQuest_Click;

        tabDailyQuests.onClick.AddListener(tabDailyQuests_Click);
        tabAchivements.onClick.AddListener(tabAchivements_Click);

        socket.GetQuests();
        socket.getQuestsComplete = getQuestsComplete;
    }

    private void dailyQuest_Click(string questName)
    {
        // The slot opens and its entry is removed from UIController's list only when the socket
        // accepts the request.
        if (socket.OpenQuest(questName, 1, "", ""))
        {
            if (dQuest1.Type == questName)
            {
                dQuest1.Open();
                UIController.instance.Quests.Remove(UIController.instance.Quests.Find(x => x.name == questName));
            }
            else if (dQuest2.Type == questName)
            {
                dQuest2.Open();
                UIController.instance.Quests.Remove(UIController.instance.Quests.Find(x => x.name == questName));
            }

            UIController.instance.ShowAchivementNotifications();
        }
    }


    private void btnOpenChest_Click()
    {
        socket.OpenCoinsChest();
    }

    private void OpenCoinsChestComplete(bool done, C_ChestDetail chestDetail)
    {
        // On failure nothing is shown. On success, GetQuests refreshes the coin bar and chest type
        // through getQuestsComplete.
        if (done)
        {
            chestDisplayer.Show((int)chestType, chestDetail, true);
            socket.GetQuests();
        }
    }

    private void getQuestsComplete(C_GetQuestCompleteData qData, C_GetAchivementsData aData)
    {
        achivementsPanel.Initial(aData.achivementsValueList, aData.claimedList, socket);

        var allQuests = qData.quests;

        var CoinChestData = qData.coinChestData;

        C_AllDailyGifts dailyGifts = qData.dailyGifts;
        // allGifts needs at least three entries.
        btnDailyGift1.Init(dailyGifts.allGifts[0], dailyGifts.dailyGiftContentStep, dailyGifts.completeDateTime);
        btnDailyGift2.Init(dailyGifts.allGifts[1], dailyGifts.dailyGiftContentStep, dailyGifts.completeDateTime);
        btnDailyGift3.Init(dailyGifts.allGifts[2], dailyGifts.dailyGiftContentStep, dailyGifts.completeDateTime);
        // Handlers are assigned, not added, so repeated replies don't stack them.
        btnDailyGift1.Click = BtnDailyGifts_Click;
        btnDailyGift2.Click = BtnDailyGifts_Click;
        btnDailyGift3.Click = BtnDailyGifts_Click;
        socket.openDailyGiftComplete = openDailyGiftComplete;


        chestType = CoinChestData.ChestType;
        // For example, Coin 120 with CoinRequire 100 shows the open button, while Coin 40 shows
        // the bar.
        if (CoinChestData.Coin >= CoinChestData.CoinRequire)
        {
            chestBarDisplayerAnimator.Play("QuestChestBarShowButton");
        }
        else
        {
            chestBarDisplayerAnimator.Play("QuestChestBarShowBar");
        }
        coinChestBar.Max = CoinChestData.CoinRequire;
        // displayedValue and the shared coin are both set to the new value, so the bar jumps there
        // instead of animating.
        displayedValue = CoinChestData.Coin;
        SharedInfo.resources.Coin = CoinChestData.Coin;

        coinChestBar.Value = CoinChestData.Coin;
        for (int i = 0; i < chestIcons.Length; i++)
        {
            // Icon i is shown when ChestType equals i + 1, so chestIcons[0] matches type 1; type 0
            // hides them all.
            chestIcons[i].active = (int)CoinChestData.ChestType == (i + 1);
        }

        if (dataRecieved)
        {
            return;
        }
        dataRecieved = true;
        questEndTime = qData.endTime;
        // Only the first two quests fill slots; the switch ignores any further index.
        for (int i = 0; i < allQuests.Length; i++)
        {
            QuestButton Quest = null;
            switch (i)
            {
                case 0: Quest = dQuest1; break;
                case 1: Quest = dQuest2; break;
            }
            if (Quest != null)
            {
                Quest.Type = allQuests[i].name;
                Quest.Gem = allQuests[i].gem;
                Quest.Metal = allQuests[i].metal;
                Quest.Oil = allQuests[i].oil;
                Quest.Target = allQuests[i].value;
                Quest.value = allQuests[i].MyValue;
                Quest.Xp = allQuests[i].Coin;
                Quest.Init();
            }
        }


        socket.GetPlayerQuest();
        // This callback is the one that marks completed quests and fills empty slots.
        socket.getPlayerQuestComplete = getPlayerQuestComplete;
        // Activates the two slots 0.1 seconds apart.
        StartCoroutine(ShowDailyQuests());


        loaded = true;
    }

    private void openDailyGiftComplete(C_DailyGift gift)
    {
        StartCoroutine(Show(gift));
    }

    IEnumerator Show(C_DailyGift gift)
    {
        // Only the three ammo gift types show a card; other gift types show nothing here.
        if (gift.giftType == DailyGiftType.LightAmmo || gift.giftType == DailyGiftType.AmmoType2 || gift.giftType == DailyGiftType.AmmoType3)
        {
            cardDisplayer.Show(gift.AmmoId, gift.value);
        }

        yield return null;
    }

    private void BtnDailyGifts_Click(int dailyGiftStep)
    {
        if (socket.OpenDailyGift())
        {
            // The step advances and the reset time is set four hours from the local time. All
            // three buttons move to the clicked step plus one, so a click at step 2 sets them all
            // to 3.
            UIController.instance.dailyGiftStep++;
            UIController.instance.dailyGiftResetTime = DateTime.Now + new TimeSpan(4, 00, 00);
            UIController.instance.ShowAchivementNotifications();
            btnDailyGift1.SetStep(dailyGiftStep + 1);
            btnDailyGift2.SetStep(dailyGiftStep + 1);
            btnDailyGift3.SetStep(dailyGiftStep + 1);
        }
    }

    private IEnumerator ShowDailyQuests()
    {
        dQuest1.gameObject.active = true;
        yield return new WaitForSeconds(0.1f);
        dQuest2.gameObject.active = true;
        yield return new WaitForSeconds(0.1f);
    }

    private void getPlayerQuestComplete(C_Quest[] quests)
    {
        // In the first pass, quests whose names match a slot are completed and the rest are
        // collected.
        List<C_Quest> otherQuests = new List<C_Quest>();

        for (int i = 0; i < quests.Length; i++)
        {
            bool done = false;
            if (dQuest1.Type == quests[i].name)
            {
                dQuest1.Complete();
                done = true;
            }
            else if (dQuest2.Type == quests[i].name)
            {
                dQuest2.Complete();
                done = true;
            }

            if (!done)
            {
                otherQuests.Add(quests[i]);
            }
        }

        foreach (var quest in otherQuests)
        {
            QuestButton Quest = null;
            // An empty Type marks a free slot. Once dQuest1 is filled, the next quest goes to
            // dQuest2; any beyond two are dropped.
            if (dQuest1.Type == "")
            {
                Quest = dQuest1;
            }
            else if (dQuest2.Type == "")
            {
                Quest = dQuest2;
            }

            if (Quest != null)
            {
                Quest.Type = quest.name;
                Quest.Gem = quest.gem;
                Quest.Metal = quest.metal;
                Quest.Oil = quest.oil;
                Quest.Target = quest.value;
                Quest.value = quest.MyValue;
                Quest.Xp = quest.Coin;
                Quest.Init();
                // Each placed quest is marked complete as soon as it is initialised.
                Quest.Complete();
            }
        }
    }

    private void tabAchivements_Click()
    {
        AchivementNotification.active = false;
        panelDailyQuests.active = false;
        panelAchivements.active = true;
        // These animators stay disabled after switching back, since tabDailyQuests_Click doesn't
        // re-enable them.
        dQuest1.GetComponent<Animator>().enabled = false;
        dQuest2.GetComponent<Animator>().enabled = false;
        dailyGiftsPanelAnimator.enabled = false;
    }

    private void tabDailyQuests_Click()
    {
        panelDailyQuests.active = true;
        panelAchivements.active = false;
    }

    private void Update()
    {
        if (!loaded)
        {
            return;
        }
        // Once the end time passes, the span is negative and is passed to TimeSpanToText as it is.
        txtQuestEndTime.text = Utility.TimeSpanToText(questEndTime - DateTime.Now);
        UpdateChestCoinBar();
    }

    void UpdateChestCoinBar()
    {
        coinValue = SharedInfo.resources.Coin.Get();
        if (displayedValue != coinValue)
        {
            // Each frame the bar moves 10% of the remaining gap: from 0 toward 100 it reads 10,
            // then 19, then 27.1. It snaps to the target once within 1. The speed depends on frame
            // rate.
            displayedValue = Mathf.Lerp(displayedValue, coinValue, 0.1f);
            if (Mathf.Abs(displayedValue - coinValue) <= 1)
            {
                displayedValue = coinValue;
            }
            coinChestBar.Value = displayedValue;
            // The animator state is replayed every frame while the bar moves, judged by the bar's
            // own Value and Max.
            if (coinChestBar.Value >= coinChestBar.Max)
            {
                chestBarDisplayerAnimator.Play("QuestChestBarShowButton");
            }
            else
            {
                chestBarDisplayerAnimator.Play("QuestChestBarShowBar");
            }
        }
    }
}
