// Stands in for the game server's hub: one method per request the game sends, named as the game's
// SignalRConnectionController calls it. The connection's query id ("playerid") says whose call it
// is; every call runs under one lock over the in-memory state.
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;

namespace GameServer
{
    public class GameHub : Hub
    {
        readonly GameWorld world;

        public GameHub(GameWorld world)
        {
            this.world = world;
        }

        void Call(Action<Player> action)
        {
            lock (world)
            {
                action(world.Connect((string)Context.Items["playerid"], Context.ConnectionId));
            }
        }

        public override Task OnConnectedAsync()
        {
            lock (world)
            {
                string id = Context.GetHttpContext().Request.Query["playerid"];
                Context.Items["playerid"] = world.Connect(id, Context.ConnectionId).Id;
            }
            return base.OnConnectedAsync();
        }

        public override Task OnDisconnectedAsync(Exception exception)
        {
            lock (world)
            {
                world.Disconnect((string)Context.Items["playerid"], Context.ConnectionId);
            }
            return base.OnDisconnectedAsync(exception);
        }

        public void SendPing(int value) { Call(p => world.SendPing(p, value)); }
        public void GetGameTables() { Call(p => world.GetGameTables(p)); }
        public void SignUp(string gmail, string displayName, int avatarId, int majorVersion) { Call(p => world.SignUp(p, gmail, displayName, avatarId, majorVersion)); }
        public void RequestAccount(string gmail) { Call(p => world.RequestAccount(p, gmail)); }
        public void NextTutorialStep(int step) { Call(p => world.NextTutorialStep(p, step)); }
        public void GetPlayerDetails() { Call(p => world.GetPlayerDetails(p)); }
        public void GetDeferredUBuilding() { Call(p => world.GetDeferredUBuilding(p)); }
        public void GetShop() { Call(p => world.GetShop(p)); }
        public void GetBundles() { Call(p => world.GetBundles(p)); }
        public void GetResetGifts() { Call(p => world.GetResetGifts(p)); }
        public void RequestPlayerTank() { Call(p => world.RequestPlayerTank(p)); }
        public void RequestPlayerAmmo() { Call(p => world.RequestPlayerAmmo(p)); }
        public void RequestUpdateTankShop(bool viaGem, int level) { Call(p => world.RequestUpdate(p, "TankShop", viaGem, level)); }
        public void RequestUpdateMetalColector(bool viaGem, int level) { Call(p => world.RequestUpdate(p, "MetalColector", viaGem, level)); }
        public void RequestUpdateStorage(bool viaGem, int level) { Call(p => world.RequestUpdate(p, "StorageLevel", viaGem, level)); }
        public void RequestUpdateOilColector(bool viaGem, int level) { Call(p => world.RequestUpdate(p, "OilColector", viaGem, level)); }
        public void RequestUpdateAmmoShop(bool viaGem, int level) { Call(p => world.RequestUpdate(p, "AmmoShop", viaGem, level)); }
        public void RequestUpdateComplete(string building) { Call(p => world.RequestUpdateComplete(p, building)); }
        public void RequestBuyUpdateTime(string building) { Call(p => world.RequestBuyUpdateTime(p, building)); }
        public void RequestMetalColect() { Call(p => world.RequestColect(p, "MetalColector")); }
        public void RequestOilColect() { Call(p => world.RequestColect(p, "OilColector")); }
        public void BuyTank(int tankId, bool viaGem) { Call(p => world.BuyTank(p, tankId, viaGem)); }
        public void RequestUpdateTank(int tankId, int level, bool viaGem) { Call(p => world.RequestUpdateTank(p, tankId, level, viaGem)); }
        public void ChangePlayerTank(int tankId) { Call(p => world.ChangePlayerTank(p, tankId)); }
        public void OrderChest(int chestId) { Call(p => world.OrderChest(p, chestId)); }
        public void OrderHalfPriceChest(int chestId) { Call(p => world.OrderHalfPriceChest(p, chestId)); }
        public void OrderVideoChest() { Call(p => world.OrderVideoChest(p)); }
        public void OrderPack(int packId) { Call(p => world.OrderPack(p, packId)); }
        public void OrderGem(int packId, string purchaseToken) { Call(p => world.OrderGem(p, packId, purchaseToken)); }
        public void OrderBundle(string bundleId, string purchaseToken) { Call(p => world.OrderBundle(p, bundleId, purchaseToken)); }
        public void BuyAmmo(int bulletId, int countViaOil, int countViaGem) { Call(p => world.BuyAmmo(p, bulletId, countViaOil, countViaGem)); }
        public void OrderDOT(int bulletId) { Call(p => world.OrderAmmo(p, bulletId, false)); }
        public void OrderVideoAmmo(int bulletId) { Call(p => world.OrderAmmo(p, bulletId, true)); }
        public void UpdateAmmo(int bulletId, int level) { Call(p => world.UpdateAmmo(p, bulletId, level)); }
        public void RequestProfile() { Call(p => world.RequestProfile(p)); }
        public void ChangePlayerAvatar(int avatarId) { Call(p => world.ChangePlayerAvatar(p, avatarId)); }
        public void BuyAvatar(int avatarId, bool viaGem) { Call(p => world.BuyAvatar(p, avatarId, viaGem)); }
        public void GetPlayerQuest() { Call(p => world.GetPlayerQuest(p)); }
        public void GetQuests() { Call(p => world.GetQuests(p)); }
        public void OpenQuest(string questName, int count, string arg1, string arg2) { Call(p => world.OpenQuest(p, questName)); }
        public void OpenCoinsChest() { Call(p => world.OpenCoinsChest(p)); }
        public void OpenDailyGift() { Call(p => world.OpenDailyGift(p)); }
        public void OpenMainQuest(string achivementId) { Call(p => world.OpenMainQuest(p, achivementId)); }

        public void JoinBattle(byte callCount, int[] light, int[] medium, int[] heavy) { Call(p => world.JoinBattle(p, callCount, light, medium, heavy)); }
        public void LeftSearch() { Call(p => world.LeftSearch(p)); }
        public void RequestChestPerview() { Call(p => world.RequestChestPreview(p, false)); }
        public void RequestSpecialChestPerview() { Call(p => world.RequestChestPreview(p, true)); }

        public void ReadyForBattle() { Call(p => world.ReadyForBattle(p)); }
        public void SendTankPositionToServer(float x) { Call(p => world.SendTankPosition(p, x)); }
        public void TimeUpMove(float x, float y, float rotation) { Call(p => world.MoveDone(p, x, y, rotation)); }
        public void FuelDone(float x, float y, float rotation) { Call(p => world.MoveDone(p, x, y, rotation)); }
        public void RequestTargetMode() { Call(p => world.RequestTargetMode(p)); }
        public void SendTankTargetToServer(float angle) { Call(p => world.SendTankTarget(p, angle)); }
        public void TimeUpTarget(float power, float angle, bool fired, int bulletId, bool isSpecial) { Call(p => world.TargetDone(p, power, angle, fired, bulletId, isSpecial)); }
        public void TargetDone(float power, float angle, bool fired, int bulletId, bool isSpecial) { Call(p => world.TargetDone(p, power, angle, fired, bulletId, isSpecial)); }
        public void RequestFireMode() { Call(p => world.RequestFireMode(p)); }
        public void HealthDone(float health, int rage) { Call(p => world.HealthDone(p, health, rage)); }
        public void RequestNextTurn(UnityEngine.Vector2[] vertices, int mapWidth) { Call(p => world.RequestNextTurn(p, vertices, mapWidth)); }
        public void RequestGameResult() { Call(p => world.RequestGameResult(p)); }
        public void SendBattleMSG(int msgId) { Call(p => world.SendBattleMSG(p, msgId)); }
        public void LeftBattle(int playerHealth, int botHealth) { Call(p => world.LeftBattle(p, playerHealth, botHealth)); }
        public void SendAllDataForTestToServer(float[] heights, string playerId, float playerX, float playerY, float playerRotation, float playerGunX, float playerGunY,
            float botX, float botY, float botRotation, float botGunX, float botGunY)
        {
        }

        public void SendAIPing(int mode, bool isTutorialStep10) { Call(p => world.SendAIPing(p, mode, isTutorialStep10)); }
        public void AIRequestNextTurn(int turn) { Call(p => world.AIRequestNextTurn(p, turn)); }
        public void AIHealthDone(int playerHealth, int botHealth, int[] availableAmmo) { Call(p => world.AIHealthDone(p, playerHealth, botHealth, availableAmmo)); }
    }
}
