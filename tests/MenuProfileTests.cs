using UnityEngine;
using Xunit;

/// <summary>
/// The profile dialog from the menu (the server's stats and medals, choosing and buying an
/// avatar), and the other avatar shop.
/// </summary>
public class MenuProfileTests : MenuTests
{
    [Fact]
    public void TheProfileShowsTheServersStatsAndMedalsAndChoosesOrBuysAnAvatar()
    {
        GameServer.Player player = StartInTheMenu("profiled", p =>
        {
            p.Info.Gem = 300;
            p.Info.WinsCount = 12;
            p.MaxTrophy = 250;
            p.ClaimedAchievements.AddRange(new[] { "IP_1", "IP_2" });
        });
        Do("click btnProfile");
        UntilText("DialogProfile(Clone)/txtWins", "12");
        Assert.Equal("250", TextOf("DialogProfile(Clone)/txtMaxTrophy"));
        // The highest grade won of the wins medal; no trophy medal yet.
        Assert.Equal("MedalIP_2", SpriteOf("medalWinsCount/imgMedal").name);
        Assert.Null(SpriteOf("medalTrophy/imgMedal"));

        Do("click SelectAvatarButton(Clone)#3");
        Assert.Equal("Avatar3", SpriteOf("Avatar").name);
        FramesUntil(() => player.Info.Avatar == 3);

        // Avatar 6 is for sale at 30 gems.
        Do("click SelectAvatarButton(Clone)#6");
        Assert.Equal("30", TextOf("DialogAcceptBuy(Clone)/txtGemValue"));
        Do("click DialogAcceptBuy(Clone)/OkButton");
        UntilText("ResourceBar/barGem/text", "270");
        Assert.Equal("Avatar6", SpriteOf("Avatar").name);
        FramesUntil(() => player.Info.Avatar == 6 && player.Info.Gem == 270);
        Assert.Contains(6, player.Avatars);
    }

    /// <summary>
    /// Nothing in the game opens this shop; it is opened here as its opener would, with the
    /// avatars for sale and those owned.
    /// </summary>
    [Fact]
    public void TheOtherAvatarShopListsTheAvatarsNotOwnedAndReportsTheOneBought()
    {
        StartInTheMenu("shopper", p => p.Info.Metal = 600);
        int bought = 0;
        DialogBuyAvatar shop = DialogManager.instance.Show("DialogBuyAvatar", "", "", (System.Action<Dialog>)(d => bought = ((DialogBuyAvatar)d).BuyAvatarId));
        shop.myAvatars = new[] { 1, 2 };
        shop.allAvatars = new[]
        {
            new C_Avatar { Id = 2, GemRequire = 10 },
            new C_Avatar { Id = 5, GemRequire = 20 },
            new C_Avatar { Id = 6, GemRequire = 30, MetalRequire = 500 }
        };
        EngineHost.Run(0.2f);
        Assert.Equal("20", TextOf("BuyAvatarButton(Clone)/txtvalue"));
        Assert.True(Shows("BuyAvatarButton(Clone)/GemIcon"));
        Do("click BuyAvatarButton(Clone)#2");
        Assert.Equal("500", TextOf("DialogAcceptBuy(Clone)/txtOilValue"));
        Assert.Equal("MetalIcon", SpriteOf("DialogAcceptBuy(Clone)/Icon").name);
        Do("click DialogAcceptBuy(Clone)/OkButton");
        Assert.Equal(6, bought);
        Assert.False(Shows("DialogBuyAvatar(Clone)"));
    }
}
