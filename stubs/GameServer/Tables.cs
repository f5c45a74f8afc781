// Stands in for the game server's data: the made-up tables of tables.json, read once at start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    public class BotDetails
    {
        public string DisplayName = "Bot";
        public int Avatar = 1;
        public int TankId = 1;
        public int TankLevel = 1;
        public int AmmoLevel = 1;
    }

    public class CoinChestDetails
    {
        public int CoinRequire;
        public ChestType ChestType;
    }

    /// <summary>
    /// The contents of tables.json. The Cache* tables are the game's own (sent to the client as
    /// they are written in the file); the rest is what the server hands out or starts players with.
    /// </summary>
    public class Tables
    {
        public C_AmmoInfo[] CacheAmmo;
        public C_TankInfo[] CacheTank;
        public BuildingLevels CacheLevels;
        public TutorialGift[] CacheTutorialGifts;
        public UpdateAmmoValue[] CacheUpdateAmmoValue;
        public C_Arena[] CacheArena;
        public C_ArenaChest[] CacheChests;
        public C_RageLevel[] CacheRageLevels;
        public C_MainQuestDetails[] CacheMainQuests;

        public int MetalPerGem;
        public int OilPerGem;
        public int BattleMetalRequire;
        public C_PlayerInfo NewPlayer;
        public C_PlayerTank[] NewPlayerTanks;
        public C_PlayerAmmo[] NewPlayerAmmo;
        public int[] NewPlayerAvatars;
        public C_Avatar[] Avatars;
        public int[] FemaleAvatars;
        public C_Quest[] Quests;
        public C_DailyGift[] DailyGifts;
        public CoinChestDetails CoinChest;
        public C_ShopDetail Shop;
        public C_ChestPreview NormalChest;
        public C_ChestPreview SpecialChest;
        public C_ArenaBundle[] ArenaBundles;
        public C_ArenaBundle[] SpecialBundles;
        public C_ResetGift ResetGifts;
        public BotDetails Bot;
        public int[] Maps;

        /// <summary>
        /// Each Cache* key of PlayerPrefKeys with its table's JSON text, and the game's current
        /// version under the two version keys.
        /// </summary>
        public Dictionary<string, string> CacheJson = new Dictionary<string, string>();

        public static JsonSerializerOptions JsonOptions()
        {
            JsonSerializerOptions options = new JsonSerializerOptions();
            SignalRConnectionController.SetJsonOptions(options);
            return options;
        }

        public static Tables Load(string path)
        {
            string text = File.ReadAllText(path);
            Tables tables = JsonSerializer.Deserialize<Tables>(text, JsonOptions());
            using (JsonDocument doc = JsonDocument.Parse(text))
            {
                string[] keys =
                {
                    PlayerPrefKeys.CacheAmmo, PlayerPrefKeys.CacheTank, PlayerPrefKeys.CacheLevels, PlayerPrefKeys.CacheTutorialGifts,
                    PlayerPrefKeys.CacheUpdateAmmoValue, PlayerPrefKeys.CacheArena, PlayerPrefKeys.CacheChests,
                    PlayerPrefKeys.CacheRageLevels, PlayerPrefKeys.CacheMainQuests, PlayerPrefKeys.VersionMajor, PlayerPrefKeys.VersionMinor
                };
                foreach (string key in keys)
                {
                    tables.CacheJson[key] = doc.RootElement.GetProperty(key).GetRawText();
                }
            }
            return tables;
        }

        /// <summary>
        /// The level table of that name (a BuildingLevels list), or an empty one.
        /// </summary>
        public List<C_Level> Levels(string name)
        {
            var field = typeof(BuildingLevels).GetField(name);
            return field == null ? new List<C_Level>() : (List<C_Level>)field.GetValue(CacheLevels);
        }

        public C_Level Level(string name, int level)
        {
            return Levels(name).Find(x => x.LLevel == level);
        }

        public C_TankInfo Tank(int id, int level)
        {
            return CacheTank.FirstOrDefault(x => x.Id == id && x.Level == level);
        }

        public C_AmmoInfo Ammo(int id)
        {
            return CacheAmmo.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// The arena a trophy count falls in: the first whose Max is above it.
        /// </summary>
        public int ArenaFor(int trophy)
        {
            C_Arena arena = CacheArena.OrderBy(x => x.Max).FirstOrDefault(x => trophy < x.Max) ?? CacheArena.OrderBy(x => x.Max).Last();
            return arena.Id;
        }

        /// <summary>
        /// The experience level an experience total falls in.
        /// </summary>
        public int ExpLevel(int exp)
        {
            List<C_Level> rows = Levels("Exp").Where(x => x.LMinValue <= exp).ToList();
            return rows.Count == 0 ? 1 : rows.Max(x => x.LLevel);
        }
    }
}
