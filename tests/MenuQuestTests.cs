using UnityEngine;
using Xunit;

/// <summary>
/// The quests dialog, opened from the menu: claiming a finished quest and an achievement, the
/// daily gift and the quest coin chest, against the game server's stand-in.
/// </summary>
public class MenuQuestTests : MenuTests
{
    GameServer.Player StartWithQuests(string id, System.Action<GameServer.Player> setup)
    {
        return StartInTheMenu(id, p =>
        {
            p.Info.Metal = 2000;
            p.Info.Oil = 800;
            p.Info.Gem = 300;
            p.Info.StorageLevel = 1;
            // The day's quests, as the server gives them out.
            server.World.GetPlayerQuest(p);
            setup(p);
        });
    }

    [Fact]
    public void AFinishedQuestAndAReachedAchievementAreClaimed()
    {
        GameServer.Player player = StartWithQuests("quester", p =>
        {
            p.Quests[0].MyValue = p.Quests[0].value;
            p.Info.WinsCount = 1;
        });
        // The quest, the achievement and the daily gift wait.
        UntilText("MainMenu/AchivementNotification/Text", "3");
        Do("click btnQuests");
        FramesUntil(() => Shows("dQuest1/btnClaim"));
        Assert.Equal("3/3", TextOf("dQuest1/txtProgress"));
        Do("click dQuest1/btnClaim");
        // The first quest's reward: 5 gems, 150 metal, 50 oil.
        UntilText("ResourceBar/barGem/text", "305");
        UntilText("ResourceBar/barMetal/text", "2150/2500");
        Assert.True(Shows("dQuest1/claimedObject"));
        UntilText("MainMenu/AchivementNotification/Text", "2");

        Do("click tabAchivements");
        Assert.Equal("IP_1", GameObject.Find("AchivementRow(Clone)/btnClaim").transform.parent.GetComponent<UnityEngine.UI.Text>().text);
        Do("click AchivementRow(Clone)/btnClaim");
        // The first win's reward: 5 gems, 200 metal, 100 oil.
        UntilText("ResourceBar/barGem/text", "310");
        UntilText("ResourceBar/barMetal/text", "2350/2500");
        UntilText("MainMenu/AchivementNotification/Text", "1");
        Assert.Contains("IP_1", player.ClaimedAchievements);
        Assert.Contains(player.Quests[0].name, player.ClaimedQuests);
    }

    [Fact]
    public void TheDailyGiftShowsItsCardAndTheCoinChestWhatItHolds()
    {
        GameServer.Player player = StartWithQuests("gifted", p => p.Info.coin = 60);
        int grenades = player.GetAmmo(6) == null ? 0 : player.GetAmmo(6).Count;
        // The daily gift waits.
        UntilText("MainMenu/AchivementNotification/Text", "1");
        Do("click btnQuests");
        FramesUntil(() => Shows("btnDailyGift1") && GameObject.Find("btnDailyGift1").GetComponent<UnityEngine.UI.Button>().interactable);
        Do("click btnDailyGift1");
        FramesUntil(() => Shows("cardDisplayer/CardLocation/ChestItemBullet1(Clone)"));
        Assert.Equal("5", GameObject.Find("ChestItemBullet1(Clone)/textMesh").GetComponent<TextMesh>().text);
        Assert.Equal(MessaageManager.GetBulletName(6), TextOf("ChestItemBullet1(Clone)/txtAmmoName"));
        Assert.True(Shows("btnDailyGift1/takenObject"));
        Assert.StartsWith("3h 59m", TextOf("btnDailyGift2/txtTimer"));
        Assert.Equal(grenades + 5, player.GetAmmo(6).Count);
        Do("press 10 10");
        Do("release");
        Assert.False(Shows("ChestItemBullet1(Clone)"));

        Do("click btnOpenChest");
        FramesUntil(() => Shows("shopChestDisplayer/ChestLocation/ChestWarPack(Clone)"));
        Do("press 10 10");
        Do("release");
        // The chest's metal comes first.
        FramesUntil(() => Shows("ChestLocation/ChestItemMetal(Clone)"));
        Assert.Equal("Metal", TextOf("ChestItemMetal(Clone)/txtAmmoName"));
        Assert.Equal(10, player.Info.coin);
        UntilText("coinChestBar/txtValue", "10");
    }

    /// <summary>
    /// Special ammo has no card of its own: a daily gift of it shows on the heavy card.
    /// </summary>
    [Fact]
    public void ADailyGiftOfSpecialAmmoShowsItsCard()
    {
        StartWithQuests("gifted-special", p => server.World.tables.DailyGifts[0].AmmoId = 48);
        UntilText("MainMenu/AchivementNotification/Text", "1");
        Do("click btnQuests");
        FramesUntil(() => Shows("btnDailyGift1") && GameObject.Find("btnDailyGift1").GetComponent<UnityEngine.UI.Button>().interactable);
        Do("click btnDailyGift1");
        FramesUntil(() => Shows("cardDisplayer/CardLocation/ChestItemBullet3(Clone)"));
        Assert.Equal(MessaageManager.GetBulletName(48), TextOf("ChestItemBullet3(Clone)/txtAmmoName"));
        Do("press 10 10");
        Do("release");
        Assert.False(Shows("ChestItemBullet3(Clone)"));
        Assert.Empty(EngineHost.Exceptions);
    }
}
