// Stands in for the game server's logic: the players, their purchases, buildings, quests and gifts.
// Each request takes what it implies (a purchase takes the price and records the item; an upgrade
// raises a level after its time; a collect adds the collected resource capped by storage) and no
// rule beyond it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.SignalR;

namespace GameServer
{
    public partial class GameWorld
    {
        static readonly int[] TutorialSteps = { 10, 20, 30, 40, 50, 60, 70, 80, 90, 95, 96, 97 };
        /// <summary>
        /// Ammo resources by id (1-based), in the order of GameBullet.GetAmmoResId.
        /// </summary>
        static readonly string[] AmmoResources =
        {
            "GunPowder", "Wood", "Stone", "Pellet", "Rope", "Screw", "Fire", "ChemicalMaterials", "Battery", "GearWheel",
            "Wick", "Wire", "Gas", "SteelFoil", "Uranium", "Chip", "Talisman", "C4", "Amber"
        };

        public readonly Tables tables;
        readonly IHubContext<GameHub> hub;
        readonly JsonSerializerOptions json = Tables.JsonOptions();
        readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        readonly Random random = new Random();

        public GameWorld(Tables tables, IHubContext<GameHub> hub)
        {
            this.tables = tables;
            this.hub = hub;
        }

        /// <summary>
        /// Sends a message to the player's connection. The arguments are copied first, so later
        /// changes to the records do not reach a message still being written.
        /// </summary>
        void Send(Player player, string method, params object[] args)
        {
            if (player == null || player.ConnectionId == null)
            {
                return;
            }
            object[] copies = args.Select(a => a == null ? null : JsonSerializer.Deserialize(JsonSerializer.Serialize(a, a.GetType(), json), a.GetType(), json)).ToArray();
            hub.Clients.Client(player.ConnectionId).SendCoreAsync(method, copies);
        }

        /// <summary>
        /// The player with this id, created at first sight (an empty id gets a new one).
        /// </summary>
        public Player Connect(string id, string connectionId)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                id = Guid.NewGuid().ToString("N");
            }
            Player player;
            if (!players.TryGetValue(id, out player))
            {
                player = new Player { Id = id };
                player.Info = JsonSerializer.Deserialize<C_PlayerInfo>(JsonSerializer.Serialize(tables.NewPlayer, json), json);
                player.Tanks = tables.NewPlayerTanks.Select(x => new C_PlayerTank { TankId = x.TankId, Level = x.Level }).ToList();
                player.Ammo = tables.NewPlayerAmmo.Select(x => new C_PlayerAmmo { AmmoId = x.AmmoId, Count = x.Count, Level = x.Level }).ToList();
                player.Avatars = tables.NewPlayerAvatars.ToList();
                players[id] = player;
            }
            player.ConnectionId = connectionId;
            return player;
        }

        public void Disconnect(string id, string connectionId)
        {
            Player player;
            if (id != null && players.TryGetValue(id, out player) && player.ConnectionId == connectionId)
            {
                player.ConnectionId = null;
                LeftSearch(player, false);
            }
        }

        #region account
        public void SendPing(Player me, int value)
        {
            Send(me, "getPong", value);
        }

        public void GetGameTables(Player me)
        {
            Send(me, "getGameTablesComplete", tables.CacheJson);
        }

        public void SignUp(Player me, string gmail, string displayName, int avatarId, int majorVersion)
        {
            me.Info.Gmail = gmail ?? "";
            me.Info.DisplayName = displayName;
            me.Info.Avatar = avatarId;
            if (!me.Avatars.Contains(avatarId))
            {
                me.Avatars.Add(avatarId);
            }
            Send(me, "signUpComplete", me.Id, me.Info.Gmail);
        }

        /// <summary>
        /// The account signed up with this gmail, as "id:name", or "" when there is none.
        /// </summary>
        public void RequestAccount(Player me, string gmail)
        {
            Player account = players.Values.FirstOrDefault(x => x != me && x.Info.Gmail != "" && x.Info.Gmail == gmail);
            Send(me, "RequestAccountComplete", account == null ? "" : account.Id + ":" + account.Info.DisplayName);
        }

        /// <summary>
        /// The step is done: its gift is given and the player goes on to the step after it.
        /// </summary>
        public void NextTutorialStep(Player me, int step)
        {
            int index = Array.IndexOf(TutorialSteps, step);
            if (index < 0 || index + 1 >= TutorialSteps.Length || me.Info.TutorialStep > step)
            {
                return;
            }
            TutorialGift gift = tables.CacheTutorialGifts.FirstOrDefault(x => x.StepId == step);
            if (gift != null)
            {
                me.Info.Metal += gift.Metal;
                me.Info.Oil += gift.Oil;
                me.Info.Gem += gift.Gem;
                foreach (C_ChestAmmo ammo in gift.Ammo)
                {
                    me.AddAmmo(ammo.AmmoId, ammo.Count);
                }
                foreach (C_ChestAmmoResource res in gift.AmmoResources)
                {
                    AddAmmoResource(me, res.ResourceId, res.Count);
                }
            }
            me.Info.TutorialStep = TutorialSteps[index + 1];
        }

        public void GetPlayerDetails(Player me)
        {
            C_PlayerInfo info = me.Info;
            info.MetalPerGem = tables.MetalPerGem;
            info.OilPerGem = tables.OilPerGem;
            info.CollectedMetal = Collected(me, "MetalColector");
            info.CollectedOil = Collected(me, "OilColector");
            info.Level = tables.ExpLevel(info.Exp);
            info.Arena = tables.ArenaFor(info.Trophy);
            Send(me, "getPlayerDetailsComplete", info);
        }

        public void RequestProfile(Player me)
        {
            C_Profile profile = new C_Profile
            {
                Id = me.Id,
                DisplayName = me.Info.DisplayName,
                DisplayId = me.Id.Substring(0, Math.Min(8, me.Id.Length)).ToUpperInvariant(),
                SelectedAvatar = me.Info.Avatar,
                ExpLevel = tables.ExpLevel(me.Info.Exp),
                WinnerSerise = me.WinSeries,
                WinnerSeriseMax = me.WinSeriesMax,
                WinsCount = me.Info.WinsCount,
                Win3Star = me.Win3Star,
                Arena = tables.ArenaFor(me.Info.Trophy),
                Trophy = me.Info.Trophy,
                MaxTrophy = me.MaxTrophy,
                achivementMedals = tables.CacheMainQuests.Where(x => x.HasMedal && me.ClaimedAchievements.Contains(x.Id)).Select(x => x.Id).ToList(),
                playerAvatars = me.Avatars.ToArray(),
                allAvatars = tables.Avatars
            };
            Send(me, "requestProfileComplete", profile);
        }

        public void ChangePlayerAvatar(Player me, int avatarId)
        {
            me.Info.Avatar = avatarId;
        }

        public void BuyAvatar(Player me, int avatarId, bool viaGem)
        {
            C_Avatar avatar = tables.Avatars.FirstOrDefault(x => x.Id == avatarId);
            if (avatar == null || me.Avatars.Contains(avatarId))
            {
                return;
            }
            if (viaGem)
            {
                me.Info.Gem -= avatar.GemRequire;
            }
            else
            {
                me.Info.Metal -= avatar.MetalRequire;
            }
            me.Avatars.Add(avatarId);
        }
        #endregion

        #region buildings
        static int GetBuildingLevel(C_PlayerInfo info, string name)
        {
            switch (name)
            {
                case "TankShop": return info.TankShopLevel;
                case "MetalColector": return info.MetalCollectorLevel;
                case "StorageLevel": return info.StorageLevel;
                case "OilColector": return info.OilCollectorLevel;
                case "AmmoShop": return info.AmmoShopLevel;
            }
            return -1;
        }

        static void SetBuildingLevel(C_PlayerInfo info, string name, int level)
        {
            switch (name)
            {
                case "TankShop": info.TankShopLevel = level; break;
                case "MetalColector": info.MetalCollectorLevel = level; break;
                case "StorageLevel": info.StorageLevel = level; break;
                case "OilColector": info.OilCollectorLevel = level; break;
                case "AmmoShop": info.AmmoShopLevel = level; break;
            }
        }

        void AddExp(Player me, int exp)
        {
            me.Info.Exp += exp;
            me.Info.Level = tables.ExpLevel(me.Info.Exp);
        }

        /// <summary>
        /// What a collector holds now: its rate (LMaxValue an hour) since the last collect, up to
        /// what it holds at most (LMinValue).
        /// </summary>
        int Collected(Player me, string collector)
        {
            C_Level level = tables.Level(collector, GetBuildingLevel(me.Info, collector));
            if (level == null)
            {
                return 0;
            }
            DateTime since = collector == "MetalColector" ? me.MetalCollectedAt : me.OilCollectedAt;
            double hours = (DateTime.Now - since).TotalHours;
            return (int)Math.Min(level.LMinValue, level.LMaxValue * hours);
        }

        public void RequestUpdate(Player me, string name, bool viaGem, int level)
        {
            C_Level row = tables.Level(name, level);
            if (row == null)
            {
                return;
            }
            if (viaGem)
            {
                me.Info.Gem -= row.GemRequire;
            }
            else
            {
                me.Info.Metal -= row.MetalRequire;
                me.Info.Oil -= row.OilRequire;
            }
            me.Updates.RemoveAll(x => x.Name == name);
            me.Updates.Add(new C_DeferredUpdate { Name = name, UpLevel = level, ExecuteUpdateDate = DateTime.Now.AddHours(row.PHUpdateTime) });
        }

        public void GetDeferredUBuilding(Player me)
        {
            Send(me, "getDeferredUBuildingComplete", me.Updates);
        }

        /// <summary>
        /// Claims a finished upgrade. During the tutorial the client builds a building without a
        /// request, so claiming a building still at level 0 raises it to 1.
        /// </summary>
        public void RequestUpdateComplete(Player me, string name)
        {
            C_DeferredUpdate update = me.Updates.Find(x => x.Name == name);
            if (update != null)
            {
                if (update.ExecuteUpdateDate <= DateTime.Now.AddSeconds(1))
                {
                    me.Updates.Remove(update);
                    SetBuildingLevel(me.Info, name, update.UpLevel);
                    C_Level row = tables.Level(name, update.UpLevel);
                    AddExp(me, row == null ? 0 : row.EarnXp);
                }
            }
            else if (me.Info.TutorialStep <= 90 && GetBuildingLevel(me.Info, name) == 0)
            {
                SetBuildingLevel(me.Info, name, 1);
            }
        }

        /// <summary>
        /// Finishes an upgrade now for TRGemRequire gems an hour of the time left, rounded up.
        /// </summary>
        public void RequestBuyUpdateTime(Player me, string name)
        {
            C_DeferredUpdate update = me.Updates.Find(x => x.Name == name);
            if (update == null)
            {
                return;
            }
            C_Level row = tables.Level(name, update.UpLevel);
            double minutes = Math.Max(0, (update.ExecuteUpdateDate - DateTime.Now).TotalMinutes);
            me.Info.Gem -= (int)Math.Ceiling(minutes * (row == null ? 0 : row.TRGemRequire) / 60f);
            update.ExecuteUpdateDate = DateTime.Now;
        }

        public void RequestColect(Player me, string collector)
        {
            bool metal = collector == "MetalColector";
            int amount = Collected(me, collector);
            C_Level storage = tables.Level(metal ? "MetalStorage" : "OilStorage", me.Info.StorageLevel);
            int cap = storage == null ? int.MaxValue : storage.LMaxValue;
            if (metal)
            {
                me.Info.Metal = Math.Max(me.Info.Metal, Math.Min(me.Info.Metal + amount, cap));
                me.MetalCollectedAt = DateTime.Now;
                me.MetalCollected += amount;
                Progress(me, "CollectMetal", amount);
                Send(me, "requestMetalColectComplete", (int)me.Info.Metal);
            }
            else
            {
                me.Info.Oil = Math.Max(me.Info.Oil, Math.Min(me.Info.Oil + amount, cap));
                me.OilCollectedAt = DateTime.Now;
                Send(me, "requestOilColectComplete", (int)me.Info.Oil);
            }
        }
        #endregion

        #region tanks and ammo
        public void RequestPlayerTank(Player me)
        {
            Send(me, "RequestPlayerTankComplete", (object)me.Tanks.ToArray());
        }

        public void RequestPlayerAmmo(Player me)
        {
            Send(me, "requestPlayerAmmoComplete", me.Ammo.ToArray(), tables.BattleMetalRequire);
        }

        void Pay(Player me, bool viaGem, int metal, int gem)
        {
            if (viaGem)
            {
                me.Info.Gem -= gem;
            }
            else
            {
                me.Info.Metal -= metal;
            }
        }

        public void BuyTank(Player me, int tankId, bool viaGem)
        {
            C_TankInfo tank = tables.Tank(tankId, 1);
            if (tank == null || me.Tanks.Any(x => x.TankId == tankId))
            {
                return;
            }
            Pay(me, viaGem, tank.MetalRequire, tank.GemRequire);
            me.Tanks.Add(new C_PlayerTank { TankId = tankId, Level = 1 });
            AddExp(me, tank.EarnXP);
            Send(me, "BuyTankComplete", tankId);
        }

        public void RequestUpdateTank(Player me, int tankId, int level, bool viaGem)
        {
            C_TankInfo tank = tables.Tank(tankId, level);
            C_PlayerTank owned = me.Tanks.Find(x => x.TankId == tankId);
            if (tank == null || owned == null || owned.Level >= level)
            {
                return;
            }
            Pay(me, viaGem, tank.MetalRequire, tank.GemRequire);
            owned.Level = level;
            if (me.Info.TankModel == tankId)
            {
                me.Info.TankLevel = level;
            }
            AddExp(me, tank.EarnXP);
        }

        public void ChangePlayerTank(Player me, int tankId)
        {
            C_PlayerTank owned = me.Tanks.Find(x => x.TankId == tankId);
            if (owned == null)
            {
                return;
            }
            me.Info.TankModel = owned.TankId;
            me.Info.TankLevel = owned.Level;
            Send(me, "changePlayerTankComplete", owned);
        }

        /// <summary>
        /// Raises the ammo from level to level + 1 for the next level's requirements. Missing metal
        /// is paid in gems (MetalPerGem, rounded up). State -1 means upgraded.
        /// </summary>
        public void UpdateAmmo(Player me, int ammoId, int level)
        {
            C_AmmoInfo info = tables.Ammo(ammoId);
            // An ammo never held is at level 1 with none in stock, as the game shows it.
            if (info != null && me.GetAmmo(ammoId) == null)
                me.AddAmmo(ammoId, 0);
            C_PlayerAmmo ammo = me.GetAmmo(ammoId);
            AmmoUpdateRequire req = info == null ? null : info.GetUpdateRequires(level);
            int state = 0;
            if (ammo != null && ammo.Level == level && req != null)
            {
                if (me.Info.Metal >= req.Metal)
                {
                    me.Info.Metal -= req.Metal;
                }
                else
                {
                    me.Info.Gem -= (int)Math.Ceiling((req.Metal - me.Info.Metal) / tables.MetalPerGem);
                    me.Info.Metal = 0;
                }
                foreach (string res in AmmoResources)
                {
                    int need = (int)typeof(AmmoUpdateRequire).GetField(res).GetValue(req);
                    AddAmmoResource(me, Array.IndexOf(AmmoResources, res) + 1, -need);
                }
                AddExp(me, req.XP);
                ammo.Level = level + 1;
                state = -1;
            }
            AmmoUpdateResult result = new AmmoUpdateResult
            {
                xp = me.Info.Exp,
                ammoId = ammoId,
                state = state,
                level = ammo == null ? 1 : ammo.Level,
                gem = me.Info.Gem,
                metal = (int)me.Info.Metal
            };
            foreach (string res in AmmoResources)
            {
                typeof(AmmoUpdateResult).GetField("Res_" + res).SetValue(result, typeof(C_PlayerInfo).GetField("Res_" + res).GetValue(me.Info));
            }
            Send(me, "updateAmmoComplete", result);
        }

        void AddAmmoResource(Player me, int resourceId, int count)
        {
            if (resourceId < 1 || resourceId > AmmoResources.Length)
            {
                return;
            }
            var field = typeof(C_PlayerInfo).GetField("Res_" + AmmoResources[resourceId - 1]);
            field.SetValue(me.Info, (int)field.GetValue(me.Info) + count);
        }
        #endregion

        #region shop and chests
        public void GetShop(Player me)
        {
            C_ShopDetail shop = tables.Shop;
            shop.RemainingTime_DOT = DateTime.Today.AddDays(1);
            shop.RemainingTime_VideoAmmo = DateTime.Today.AddDays(1);
            Send(me, "getShopComplete", shop);
        }

        public void GetBundles(Player me)
        {
            foreach (C_ArenaBundle bundle in tables.ArenaBundles.Concat(tables.SpecialBundles))
            {
                bundle.RemainingTime = DateTime.Today.AddDays(2);
            }
            Send(me, "getBundlesComplete", tables.ArenaBundles, tables.SpecialBundles);
        }

        public void GetResetGifts(Player me)
        {
            Send(me, "getResetGiftsComplete", tables.ResetGifts);
        }

        public void RequestChestPreview(Player me, bool special)
        {
            if (special)
            {
                Send(me, "requestSpecialChestPreviewComplete", tables.SpecialChest);
            }
            else
            {
                Send(me, "requestChestPreviewComplete", tables.NormalChest);
            }
        }

        /// <summary>
        /// A chest of the type, filled from its contents for the player's arena, and given to the
        /// player.
        /// </summary>
        C_ChestDetail OpenChest(Player me, ChestType type, int chestId)
        {
            C_ArenaChest chest = tables.CacheChests.First(x => x.chestType == type);
            int arena = tables.ArenaFor(me.Info.Trophy);
            C_ChestContent content = chest.contents.Find(x => x.arena == arena) ?? chest.contents[0];
            int ammoLevel = Math.Max(1, me.Info.AmmoShopLevel);
            C_AmmoInfo[] ammos = tables.CacheAmmo.Where(x => x.PowerType != (int)BulletType.Special && x.LevelRequire <= ammoLevel).ToArray();
            C_ChestDetail detail = new C_ChestDetail
            {
                ChestId = chestId,
                Metal = random.Next(content.fromMetal, content.toMetal + 1),
                Oil = random.Next(content.fromOil, content.toOil + 1),
                ChestAmmo = Enumerable.Range(0, content.ammoCount).Select(i =>
                {
                    C_AmmoInfo ammo = ammos[random.Next(ammos.Length)];
                    return new C_ChestAmmo { AmmoId = ammo.Id, Count = random.Next(2, 7), PowerType = ammo.PowerType };
                }).ToArray(),
                ChestAmmoResource = Enumerable.Range(0, content.resCount).Select(i =>
                {
                    int id = random.Next(1, AmmoResources.Length + 1);
                    return new C_ChestAmmoResource { ResourceId = id, Count = random.Next(1, 4), Type = (AmmoResourceType)((id - 1) * 3 / AmmoResources.Length), Name = AmmoResources[id - 1] };
                }).ToArray()
            };
            me.Info.Metal += detail.Metal;
            me.Info.Oil += detail.Oil;
            me.Info.Gem += detail.Gem;
            foreach (C_ChestAmmo ammo in detail.ChestAmmo)
            {
                me.AddAmmo(ammo.AmmoId, ammo.Count);
            }
            foreach (C_ChestAmmoResource res in detail.ChestAmmoResource)
            {
                AddAmmoResource(me, res.ResourceId, res.Count);
            }
            return detail;
        }

        C_ChestPreview ShopChest(int chestId)
        {
            switch (chestId)
            {
                case 1: return tables.Shop.chest1;
                case 2: return tables.Shop.chest2;
                case 3: return tables.Shop.chest3;
            }
            return null;
        }

        public void OrderChest(Player me, int chestId)
        {
            C_ChestPreview preview = ShopChest(chestId);
            if (preview == null)
            {
                return;
            }
            me.Info.Gem -= preview.GemRequire;
            Send(me, "orderChestComplete", 1, OpenChest(me, preview.chestType, chestId));
        }

        /// <summary>
        /// The shop's half-price ammo offer (paid in oil) or its video ammo (free).
        /// </summary>
        public void OrderAmmo(Player me, int ammoId, bool video)
        {
            C_ShopDetail shop = tables.Shop;
            C_ShopAmmo[] offers = video ? new[] { shop.videoAmmo1, shop.videoAmmo2, shop.videoAmmo3 } : new[] { shop.ammo1, shop.ammo2, shop.ammo3 };
            C_ShopAmmo offer = offers.FirstOrDefault(x => x != null && x.Id == ammoId);
            if (offer == null)
            {
                return;
            }
            if (!video)
            {
                me.Info.Oil -= offer.Price;
            }
            me.AddAmmo(offer.Id, offer.Count);
        }

        public void OrderHalfPriceChest(Player me, int chestId)
        {
            C_ChestPreview preview = ShopChest(chestId);
            if (preview == null)
            {
                return;
            }
            me.Info.Gem -= preview.GemRequire / 2;
            Send(me, "orderChestComplete", 1, OpenChest(me, preview.chestType, chestId));
        }

        /// <summary>
        /// The chest a watched video gives: the shop's first chest, free.
        /// </summary>
        public void OrderVideoChest(Player me)
        {
            C_ChestPreview preview = tables.Shop.chest1;
            Send(me, "orderChestComplete", 1, OpenChest(me, preview.chestType, preview.Id));
        }

        /// <summary>
        /// An oil or metal pack, paid in gems.
        /// </summary>
        public void OrderPack(Player me, int packId)
        {
            C_ShopDetail shop = tables.Shop;
            C_ShopPack oil = new[] { shop.oilPack1, shop.oilPack2, shop.oilPack3 }.FirstOrDefault(x => x != null && x.Id == packId);
            C_ShopPack metal = new[] { shop.metalPack1, shop.metalPack2, shop.metalPack3 }.FirstOrDefault(x => x != null && x.Id == packId);
            if (oil != null)
            {
                me.Info.Gem -= oil.Price;
                me.Info.Oil += oil.Count;
            }
            else if (metal != null)
            {
                me.Info.Gem -= metal.Price;
                me.Info.Metal += metal.Count;
            }
        }

        /// <summary>
        /// A gem pack the store reports paid (the client sends it only then); the token is not
        /// checked here.
        /// </summary>
        public void OrderGem(Player me, int packId, string purchaseToken)
        {
            C_ShopDetail shop = tables.Shop;
            C_ShopPack pack = new[] { shop.gemPack1, shop.gemPack2, shop.gemPack3, shop.gemPack4, shop.gemPack5, shop.gemPack6 }.FirstOrDefault(x => x != null && x.Id == packId);
            if (pack == null)
            {
                return;
            }
            me.Info.Gem += pack.Count;
            Send(me, "orderGemComplete", new C_OrderGem { status = 1, purchase_token = purchaseToken ?? "", gem = pack.Count });
        }

        /// <summary>
        /// A bundle the store reports paid; its id is its Type followed by its Id.
        /// </summary>
        public void OrderBundle(Player me, string bundleId, string purchaseToken)
        {
            C_ArenaBundle bundle = tables.ArenaBundles.Concat(tables.SpecialBundles).FirstOrDefault(x => x.Type + x.Id == bundleId);
            if (bundle == null)
            {
                return;
            }
            me.Info.Metal += bundle.Metal;
            me.Info.Oil += bundle.Oil;
            me.Info.Gem += bundle.Gem;
            C_ArenaChest chest = tables.CacheChests.FirstOrDefault(x => (int)x.chestType == bundle.ChestId);
            // A bundle with a tank level gives a tank the player has not got, at that level.
            int[] newTanks = tables.CacheTank.Select(x => x.Id).Distinct().Where(id => !me.Tanks.Any(t => t.TankId == id)).ToArray();
            int tankId = bundle.TankLevel > 0 && newTanks.Length > 0 ? newTanks[random.Next(newTanks.Length)] : 0;
            if (tankId != 0)
            {
                me.Tanks.Add(new C_PlayerTank { TankId = tankId, Level = bundle.TankLevel });
            }
            Send(me, "orderBundleComplete", new C_BundleDetails
            {
                BundleId = bundleId,
                Metal = bundle.Metal,
                Oil = bundle.Oil,
                Gem = bundle.Gem,
                chestDetail = chest == null ? null : OpenChest(me, chest.chestType, bundle.ChestId),
                TankId = tankId,
                tankLevel = bundle.TankLevel,
                status = 1,
                purchase_token = purchaseToken ?? ""
            });
        }

        /// <summary>
        /// Ammo bought by the piece, for its oil price or its gem price; the reply has the new
        /// count.
        /// </summary>
        public void BuyAmmo(Player me, int ammoId, int countViaOil, int countViaGem)
        {
            C_AmmoInfo info = tables.Ammo(ammoId);
            if (info == null)
            {
                return;
            }
            me.Info.Oil -= info.OilRequire * countViaOil;
            me.Info.Gem -= info.GemRequire * countViaGem;
            me.AddAmmo(ammoId, countViaOil + countViaGem);
            Send(me, "BuyAmmoComplete", ammoId, me.GetAmmo(ammoId).Count);
        }
        #endregion

        #region quests and gifts
        /// <summary>
        /// The day's quests: the first two of the table, renewed at midnight.
        /// </summary>
        void RenewQuests(Player me)
        {
            if (me.QuestsEnd > DateTime.Now)
            {
                return;
            }
            me.QuestsEnd = DateTime.Today.AddDays(1);
            me.ClaimedQuests.Clear();
            me.Quests = tables.Quests.Take(2).Select(q => JsonSerializer.Deserialize<C_Quest>(JsonSerializer.Serialize(q, json), json)).ToList();
        }

        void Progress(Player me, string questName, int amount)
        {
            RenewQuests(me);
            C_Quest quest = me.Quests.Find(x => x.name == questName);
            if (quest == null || quest.MyValue >= quest.value)
            {
                return;
            }
            quest.MyValue = Math.Min(quest.value, quest.MyValue + amount);
            if (quest.MyValue >= quest.value)
            {
                Send(me, "QuestAchive");
            }
        }

        long AchievementValue(Player me, C_MainQuestDetails achievement)
        {
            switch (achievement.Type)
            {
                case "WinsCount": return me.Info.WinsCount;
                case "Trophy": return me.MaxTrophy;
                case "Battles": return me.Battles;
                case "MetalCollected": return me.MetalCollected;
                case "Buildings":
                    C_PlayerInfo i = me.Info;
                    return new[]
                    {
                        i.StorageLevel >= achievement.Goal_StorageLevel, i.MetalCollectorLevel >= achievement.Goal_MetalColector,
                        i.OilCollectorLevel >= achievement.Goal_OilColector, i.AmmoShopLevel >= achievement.Goal_AmmoShop,
                        i.TankShopLevel >= achievement.Goal_TankShop
                    }.Count(x => x);
            }
            return 0;
        }

        public void GetQuests(Player me)
        {
            RenewQuests(me);
            if (me.DailyGiftStep > 3 && me.DailyGiftTime <= DateTime.Now)
            {
                me.DailyGiftStep = 1;
            }
            C_GetQuestCompleteData quests = new C_GetQuestCompleteData
            {
                quests = me.Quests.Where(x => !me.ClaimedQuests.Contains(x.name)).ToArray(),
                endTime = me.QuestsEnd,
                coinChestData = new C_CoinChest { Coin = me.Info.coin, CoinRequire = tables.CoinChest.CoinRequire, ChestType = tables.CoinChest.ChestType },
                dailyGifts = new C_AllDailyGifts { allGifts = tables.DailyGifts, dailyGiftContentStep = me.DailyGiftStep, completeDateTime = me.DailyGiftTime }
            };
            C_GetAchivementsData achievements = new C_GetAchivementsData
            {
                claimedList = tables.CacheMainQuests.Where(x => AchievementValue(me, x) >= x.GoalValue)
                    .Select(x => new C_AchivementRewardClaimed { AchivementId = x.Id, Claimed = me.ClaimedAchievements.Contains(x.Id) }).ToList(),
                achivementsValueList = tables.CacheMainQuests.Select(x => x.Type).Distinct()
                    .Select(t => new C_AchivementValue { AchivementType = t, Value = AchievementValue(me, tables.CacheMainQuests.First(x => x.Type == t)) }).ToList()
            };
            Send(me, "getQuestsComplete", quests, achievements);
        }

        /// <summary>
        /// The day's quests that are done and not yet claimed.
        /// </summary>
        public void GetPlayerQuest(Player me)
        {
            RenewQuests(me);
            Send(me, "getPlayerQuestComplete", (object)me.Quests.Where(x => x.MyValue >= x.value && !me.ClaimedQuests.Contains(x.name)).ToArray());
        }

        public void OpenQuest(Player me, string questName)
        {
            RenewQuests(me);
            C_Quest quest = me.Quests.Find(x => x.name == questName);
            if (quest == null || quest.MyValue < quest.value || me.ClaimedQuests.Contains(questName))
            {
                return;
            }
            me.ClaimedQuests.Add(questName);
            me.Info.Gem += quest.gem;
            me.Info.Oil += quest.oil;
            me.Info.Metal += quest.metal;
            me.Info.coin += quest.Coin;
            AddExp(me, quest.xp);
            Send(me, "openQuestComplete", me.Info.Gem, (int)me.Info.Oil, (int)me.Info.Metal);
        }

        /// <summary>
        /// Claims an achievement that is reached and not yet claimed; status 1 when it was.
        /// </summary>
        public void OpenMainQuest(Player me, string achivementId)
        {
            C_MainQuestDetails achievement = tables.CacheMainQuests.FirstOrDefault(x => x.Id == achivementId);
            int status = 0;
            if (achievement != null && !me.ClaimedAchievements.Contains(achivementId) && AchievementValue(me, achievement) >= achievement.GoalValue)
            {
                me.ClaimedAchievements.Add(achivementId);
                me.Info.Gem += achievement.Reward_Gem;
                me.Info.Oil += achievement.Reward_Oil;
                me.Info.Metal += achievement.Reward_Metal;
                status = 1;
            }
            Send(me, "openMainQuestComplete", me.Info.Gem, (int)me.Info.Oil, (int)me.Info.Metal, status);
        }

        public void OpenCoinsChest(Player me)
        {
            if (me.Info.coin < tables.CoinChest.CoinRequire)
            {
                Send(me, "openCoinsChestComplete", false, null);
                return;
            }
            me.Info.coin -= tables.CoinChest.CoinRequire;
            Send(me, "openCoinsChestComplete", true, OpenChest(me, tables.CoinChest.ChestType, (int)tables.CoinChest.ChestType));
        }

        /// <summary>
        /// The gifts open one after another, the next four hours after the last; after the third
        /// they start again four hours later.
        /// </summary>
        public void OpenDailyGift(Player me)
        {
            if (me.DailyGiftStep > 3 && me.DailyGiftTime <= DateTime.Now)
            {
                me.DailyGiftStep = 1;
            }
            if (me.DailyGiftStep > 3 || me.DailyGiftTime > DateTime.Now)
            {
                return;
            }
            C_DailyGift gift = tables.DailyGifts[me.DailyGiftStep - 1];
            me.AddAmmo(gift.AmmoId, gift.value);
            me.DailyGiftStep++;
            me.DailyGiftTime = DateTime.Now.AddHours(4);
            Send(me, "openDailyGiftComplete", gift);
        }
        #endregion
    }
}
