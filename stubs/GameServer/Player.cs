// Stands in for the game server's player store: one plain in-memory record per player id.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public class Player
    {
        public string Id;
        public string ConnectionId;
        /// <summary>
        /// Resources, building levels, tutorial step, selected tank and the rest the client reads.
        /// CollectedMetal and CollectedOil are worked out when the details are sent.
        /// </summary>
        public C_PlayerInfo Info;
        public List<C_PlayerTank> Tanks = new List<C_PlayerTank>();
        public List<C_PlayerAmmo> Ammo = new List<C_PlayerAmmo>();
        public List<C_DeferredUpdate> Updates = new List<C_DeferredUpdate>();
        public List<int> Avatars = new List<int>();
        public DateTime MetalCollectedAt = DateTime.Now;
        public DateTime OilCollectedAt = DateTime.Now;

        public int MaxTrophy;
        public int WinSeries;
        public int WinSeriesMax;
        public int Win3Star;
        public int Battles;
        public long MetalCollected;

        public List<C_Quest> Quests = new List<C_Quest>();
        public List<string> ClaimedQuests = new List<string>();
        public DateTime QuestsEnd;
        public List<string> ClaimedAchievements = new List<string>();
        public int DailyGiftStep = 1;
        public DateTime DailyGiftTime;

        /// <summary>
        /// The ammo ids of the deck the player last joined a battle with.
        /// </summary>
        public List<int> Deck = new List<int>();
        public DateTime LastJoin;
        public Battle Battle;
        /// <summary>
        /// The result of the player's last bot battle, sent again while the client still asks.
        /// </summary>
        public C_GameResult LastResult;

        public C_PlayerAmmo GetAmmo(int ammoId)
        {
            return Ammo.Find(x => x.AmmoId == ammoId);
        }

        /// <summary>
        /// Adds count to the ammo (a new one at level 1); unlimited ammo stays unlimited.
        /// </summary>
        public void AddAmmo(int ammoId, int count)
        {
            C_PlayerAmmo ammo = GetAmmo(ammoId);
            if (ammo == null)
            {
                Ammo.Add(new C_PlayerAmmo { AmmoId = ammoId, Count = count, Level = 1 });
            }
            else if (ammo.Count >= 0)
            {
                ammo.Count += count;
            }
        }
    }
}
