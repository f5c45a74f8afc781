// Stands in for the game server's matchmaking and battles. Two players who join within a short
// time are paired; a player left alone is paired with the bot after a few join calls. Online, each
// phase waits for both players' reports and then sends them to both; the clients simulate the
// shots and report their own health. Against the bot the server only answers the pings and the
// next-turn calls and decides the result from the healths reported.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class GameWorld
    {
        /// <summary>
        /// A join call counts as waiting this long for another player.
        /// </summary>
        static readonly TimeSpan JoinWindow = TimeSpan.FromSeconds(3);
        /// <summary>
        /// From this join call count on (2, 4, 6... one call a second) a lone player gets the bot.
        /// </summary>
        const int BotCallCount = 6;
        const int MaxTurns = 12;
        static readonly int[] BombTurns = { 3, 6, 8, 11, 12 };

        readonly List<Player> waiting = new List<Player>();
        int battleCount;

        C_PlayerState StateOf(Player p, int team)
        {
            C_TankInfo tank = tables.Tank(p.Info.TankModel, p.Info.TankLevel) ?? tables.CacheTank[0];
            return new C_PlayerState
            {
                Id = p.Id,
                DisplayName = p.Info.DisplayName,
                DisplayId = p.Id.Substring(0, Math.Min(8, p.Id.Length)).ToUpperInvariant(),
                ClanName = "",
                Avatar = p.Info.Avatar,
                Team = team,
                PositionIndex = 1,
                Trophy = p.Info.Trophy,
                Arena = tables.ArenaFor(p.Info.Trophy),
                ExpLevel = tables.ExpLevel(p.Info.Exp),
                AmmoShopLevel = p.Info.AmmoShopLevel,
                achivementMedals = tables.CacheMainQuests.Where(x => x.HasMedal && p.ClaimedAchievements.Contains(x.Id)).Select(x => x.Id).ToList(),
                TankId = tank.Id,
                TankLevel = tank.Level,
                Health = tank.MaxHealth,
                Damage = tank.Damage,
                Fuel = tank.Fuel,
                PTFuel = tank.ETFuel,
                Degree = tank.Degree,
                Speed = tank.Speed
            };
        }

        public void JoinBattle(Player me, byte callCount, int[] light, int[] medium, int[] heavy)
        {
            if (me.Battle != null)
            {
                // A first call is a new search: the old battle is left. Later calls of a search
                // that is already paired are the client's repeats.
                if (callCount > 2)
                {
                    return;
                }
                LeftBattle(me, -1, -1);
            }
            me.Deck = (light ?? new int[0]).Concat(medium ?? new int[0]).Concat(heavy ?? new int[0]).Where(x => x >= 0).ToList();
            me.LastJoin = DateTime.Now;
            Player other = waiting.FirstOrDefault(x => x != me && x.ConnectionId != null && DateTime.Now - x.LastJoin < JoinWindow);
            if (other != null)
            {
                waiting.Remove(other);
                waiting.Remove(me);
                StartBattle(new List<Player> { other, me }, null);
            }
            else if (callCount >= BotCallCount)
            {
                waiting.Remove(me);
                StartBattle(new List<Player> { me }, BotState(me));
            }
            else if (!waiting.Contains(me))
            {
                waiting.Add(me);
            }
        }

        C_PlayerState BotState(Player me)
        {
            BotDetails bot = tables.Bot;
            C_TankInfo tank = tables.Tank(bot.TankId, bot.TankLevel) ?? tables.CacheTank[0];
            return new C_PlayerState
            {
                Id = "AI" + (battleCount + 1),
                DisplayName = bot.DisplayName,
                DisplayId = "",
                ClanName = "",
                Avatar = bot.Avatar,
                Team = 2,
                PositionIndex = 1,
                IsAI = true,
                Trophy = me.Info.Trophy,
                Arena = tables.ArenaFor(me.Info.Trophy),
                ExpLevel = tables.ExpLevel(me.Info.Exp),
                AmmoShopLevel = Math.Max(1, me.Info.AmmoShopLevel),
                achivementMedals = new List<string>(),
                TankId = tank.Id,
                TankLevel = tank.Level,
                Health = tank.MaxHealth,
                Damage = tank.Damage,
                Fuel = tank.Fuel,
                PTFuel = tank.ETFuel,
                Degree = tank.Degree,
                Speed = tank.Speed
            };
        }

        void StartBattle(List<Player> humans, C_PlayerState bot)
        {
            battleCount++;
            Battle battle = new Battle
            {
                Id = "battle" + battleCount,
                AI = bot != null,
                Humans = humans,
                MapId = tables.Maps[random.Next(tables.Maps.Length)],
                BackgroundId = tables.ArenaFor(humans[0].Info.Trophy)
            };
            List<C_PlayerState> states = humans.Select((p, i) => StateOf(p, i + 1)).ToList();
            if (bot != null)
            {
                states.Add(bot);
                battle.BotAmmo = tables.CacheAmmo.Select(x => new C_PlayerAmmo { AmmoId = x.Id, Count = -1, Level = tables.Bot.AmmoLevel }).ToList();
            }
            battle.States = states.ToArray();
            foreach (C_PlayerState state in battle.States)
            {
                battle.Healths[state.Id] = state.Health;
                battle.Rage[state.Id] = 0;
            }
            foreach (Player p in humans)
            {
                p.Battle = battle;
                p.LastResult = null;
                p.Info.Metal -= tables.BattleMetalRequire;
                Send(p, "joinBattleComplete", battle.Id, battle.States, battle.BackgroundId, battle.MapId, battle.BotAmmo);
            }
        }

        public void LeftSearch(Player me, bool reply = true)
        {
            waiting.Remove(me);
            if (reply)
            {
                Send(me, "leftSearchComplete", 1);
            }
        }

        void ToAll(Battle battle, string method, params object[] args)
        {
            foreach (Player p in battle.Humans)
            {
                Send(p, method, args);
            }
        }

        void ToOthers(Battle battle, Player me, string method, params object[] args)
        {
            foreach (Player p in battle.Humans.Where(x => x != me))
            {
                Send(p, method, args);
            }
        }

        bool AllReported<T>(Battle battle, Dictionary<string, T> reports)
        {
            return battle.Humans.All(p => reports.ContainsKey(p.Id));
        }

        public void ReadyForBattle(Player me)
        {
            Battle battle = me.Battle;
            if (battle == null || battle.Phase != BattlePhase.Ready || battle.Started.Contains(me.Id))
            {
                return;
            }
            battle.Started.Add(me.Id);
            if (battle.Humans.All(p => battle.Started.Contains(p.Id)))
            {
                battle.Phase = BattlePhase.Move;
                ToAll(battle, "startBattle");
            }
        }

        #region online
        public void SendTankPosition(Player me, float x)
        {
            if (me.Battle != null)
            {
                ToOthers(me.Battle, me, "getTankPositionFromServer", me.Id, x);
            }
        }

        public void SendTankTarget(Player me, float angle)
        {
            if (me.Battle != null)
            {
                ToOthers(me.Battle, me, "getTankTargetFromServer", me.Id, angle);
            }
        }

        public void SendBattleMSG(Player me, int msgId)
        {
            if (me.Battle != null)
            {
                ToAll(me.Battle, "getSendBattleMSG", me.Id, msgId);
            }
        }

        public void MoveDone(Player me, float x, float y, float rotation)
        {
            Battle battle = me.Battle;
            if (battle == null || battle.AI)
            {
                return;
            }
            if (battle.Phase == BattlePhase.Move)
            {
                battle.Positions[me.Id] = new C_Position { Id = me.Id, X = x, Y = y, Rotation = rotation };
                if (AllReported(battle, battle.Positions))
                {
                    battle.LastPositions = battle.Positions.Values.ToArray();
                    battle.Phase = BattlePhase.Target;
                    ToAll(battle, "getLastPosition", (object)battle.LastPositions);
                }
            }
            else if (battle.Phase == BattlePhase.Target && battle.LastPositions != null)
            {
                Send(me, "getLastPosition", (object)battle.LastPositions);
            }
        }

        public void RequestTargetMode(Player me)
        {
            Send(me, "requestTargetModeComplete");
        }

        /// <summary>
        /// A fired shot uses one of the ammo (unlimited ammo stays); the rage shot (1000) spends
        /// the rage.
        /// </summary>
        public void TargetDone(Player me, float power, float angle, bool fired, int bulletId, bool isSpecial)
        {
            Battle battle = me.Battle;
            if (battle == null || battle.AI)
            {
                return;
            }
            if (battle.Phase == BattlePhase.Target)
            {
                C_PlayerAmmo ammo = me.GetAmmo(bulletId);
                int level = ammo == null ? 1 : ammo.Level;
                if (bulletId == 1000)
                {
                    int rage = battle.Rage[me.Id];
                    C_RageLevel rageLevel = tables.CacheRageLevels.FirstOrDefault(x => x.From <= rage && rage < x.To);
                    level = rageLevel == null ? 1 : rageLevel.Level;
                }
                battle.Targets[me.Id] = new C_Target { Id = me.Id, Angle = angle, Power = power, Fired = fired, BulletId = bulletId, AmmoLevel = level };
                if (AllReported(battle, battle.Targets))
                {
                    foreach (Player p in battle.Humans)
                    {
                        C_Target target = battle.Targets[p.Id];
                        if (!target.Fired)
                        {
                            continue;
                        }
                        if (target.BulletId == 1000)
                        {
                            battle.Rage[p.Id] = 0;
                        }
                        else
                        {
                            C_PlayerAmmo used = p.GetAmmo(target.BulletId);
                            if (used != null && used.Count > 0)
                            {
                                used.Count--;
                            }
                        }
                    }
                    battle.LastTargets = battle.Targets.Values.ToArray();
                    battle.Phase = BattlePhase.Shot;
                    ToAll(battle, "getLastTarget", (object)battle.LastTargets);
                }
            }
            else if (battle.Phase == BattlePhase.Shot && battle.LastTargets != null)
            {
                Send(me, "getLastTarget", (object)battle.LastTargets);
            }
        }

        public void RequestFireMode(Player me)
        {
            Send(me, "requestFireModeComplete");
        }

        /// <summary>
        /// Each player reports its own health and the rage it gained in the shot. When both have,
        /// both get every health and rage; the battle ends when a tank is below a tenth of its
        /// health or the last turn is played.
        /// </summary>
        public void HealthDone(Player me, float health, int rage)
        {
            Battle battle = me.Battle;
            if (battle == null || battle.AI)
            {
                return;
            }
            if (battle.Phase == BattlePhase.Shot)
            {
                battle.Healths[me.Id] = health;
                battle.Rage[me.Id] += rage;
                battle.HealthReports.Add(me.Id);
                if (battle.Humans.All(p => battle.HealthReports.Contains(p.Id)))
                {
                    battle.LastHealths = battle.States.Select(s => new C_PlayerHealth { Id = s.Id, Health = battle.Healths[s.Id], Rage = battle.Rage[s.Id] }).ToArray();
                    ToAll(battle, "getLastHealth", (object)battle.LastHealths);
                    bool destroyed = battle.States.Any(s => battle.Healths[s.Id] < 0.1f * s.Health);
                    if (destroyed || battle.Turn >= MaxTurns)
                    {
                        EndBattle(battle, null);
                    }
                    else
                    {
                        battle.Phase = BattlePhase.NextTurn;
                    }
                }
            }
            else if ((battle.Phase == BattlePhase.NextTurn || battle.Phase == BattlePhase.End) && battle.LastHealths != null)
            {
                Send(me, "getLastHealth", (object)battle.LastHealths);
            }
        }

        /// <summary>
        /// Each player sends its terrain; when both have, the first one's heights go to both with
        /// the next turn's number and, on the bombing turns, a few bombs of the arena's types.
        /// </summary>
        public void RequestNextTurn(Player me, UnityEngine.Vector2[] vertices, int mapWidth)
        {
            Battle battle = me.Battle;
            if (battle == null || battle.AI)
            {
                return;
            }
            if (battle.Phase == BattlePhase.NextTurn)
            {
                battle.Heights[me.Id] = (vertices ?? new UnityEngine.Vector2[0]).Select(v => v.y).ToArray();
                if (AllReported(battle, battle.Heights))
                {
                    battle.Turn++;
                    battle.LastHeights = battle.Heights[battle.Humans[0].Id];
                    battle.LastBombs = new List<C_Bomb>();
                    if (BombTurns.Contains(battle.Turn))
                    {
                        int count = random.Next(1, 4);
                        for (int i = 0; i < count; i++)
                        {
                            battle.LastBombs.Add(new C_Bomb { posX = random.Next(10, Math.Max(11, mapWidth - 10)), type = random.Next(1, 4), damage = 0 });
                        }
                    }
                    battle.Positions.Clear();
                    battle.Targets.Clear();
                    battle.HealthReports.Clear();
                    battle.Heights.Clear();
                    battle.Phase = BattlePhase.Move;
                    ToAll(battle, "requestNextTurnComplete", (byte)battle.Turn, battle.LastHeights, battle.LastBombs);
                }
            }
            else if (battle.Phase == BattlePhase.Move && battle.LastHeights != null)
            {
                Send(me, "requestNextTurnComplete", (byte)battle.Turn, battle.LastHeights, battle.LastBombs);
            }
        }

        public void RequestGameResult(Player me)
        {
            Battle battle = me.Battle;
            C_GameResult result = null;
            if (battle != null && battle.Phase == BattlePhase.End)
            {
                battle.Results.TryGetValue(me.Id, out result);
            }
            result = result ?? me.LastResult;
            if (result != null)
            {
                Send(me, "getGameResultComplete", result);
            }
        }
        #endregion

        #region bot
        public void SendAIPing(Player me, int mode, bool isTutorialStep10)
        {
            bool hasGame = isTutorialStep10 || (me.Battle != null && me.Battle.AI);
            Send(me, "getAIPong", mode, hasGame);
        }

        public void AIRequestNextTurn(Player me, int turn)
        {
            if (me.Battle != null && me.Battle.AI)
            {
                me.Battle.Turn = turn;
            }
            Send(me, "AIRequestNextTurnComplete");
        }

        /// <summary>
        /// The end of a bot battle: the result follows from the two healths. The deck's ammo that
        /// is no longer available was used.
        /// </summary>
        public void AIHealthDone(Player me, int playerHealth, int botHealth, int[] availableAmmo)
        {
            Battle battle = me.Battle;
            if (battle != null && battle.AI)
            {
                List<int> left = (availableAmmo ?? new int[0]).ToList();
                foreach (int id in me.Deck)
                {
                    if (!left.Remove(id))
                    {
                        C_PlayerAmmo used = me.GetAmmo(id);
                        if (used != null && used.Count > 0)
                        {
                            used.Count--;
                        }
                    }
                }
                battle.Healths[me.Id] = playerHealth;
                battle.Healths[battle.States.First(s => s.IsAI).Id] = botHealth;
                EndBattle(battle, null);
            }
            if (me.LastResult != null)
            {
                Send(me, "getGameResultComplete", me.LastResult);
            }
        }
        #endregion

        /// <summary>
        /// A player leaving loses: online the other is told the battle is over and wins.
        /// </summary>
        public void LeftBattle(Player me, int playerHealth, int botHealth)
        {
            Battle battle = me.Battle;
            if (battle == null)
            {
                return;
            }
            if (battle.Phase != BattlePhase.End)
            {
                EndBattle(battle, me);
            }
            me.Battle = null;
            battle.Humans.Remove(me);
        }

        /// <summary>
        /// Decides the result (a leaver loses; otherwise the higher share of health wins, equal is
        /// a draw), gives each player theirs and tells the online players the battle is over.
        /// </summary>
        void EndBattle(Battle battle, Player leaver)
        {
            battle.Phase = BattlePhase.End;
            Dictionary<string, float> share = battle.States.ToDictionary(s => s.Id, s => s.Health > 0 ? battle.Healths[s.Id] / s.Health : 0f);
            int winnerTeam;
            if (leaver != null)
            {
                winnerTeam = battle.States.First(s => s.Id != leaver.Id).Team;
            }
            else
            {
                float best = share.Values.Max();
                List<C_PlayerState> top = battle.States.Where(s => share[s.Id] == best).ToList();
                winnerTeam = top.Count == 1 ? top[0].Team : 0;
            }
            foreach (Player p in battle.Humans)
            {
                C_PlayerState state = battle.State(p.Id);
                float opponent = share.Where(x => x.Key != p.Id).Select(x => x.Value).DefaultIfEmpty(0f).Max();
                bool won = winnerTeam == state.Team;
                C_GameResult result = new C_GameResult
                {
                    WinnerTeam = winnerTeam,
                    Cup = (won ? 1 : 0) + (opponent < 0.5f ? 1 : 0) + (opponent < 0.1f ? 1 : 0),
                    Trophy = winnerTeam == 0 ? 0 : (won ? 30 : -15),
                    MetalReward = won ? 100 * battle.BackgroundId : 0,
                    ChestType = won ? ChestType.WarPack : ChestType.AmmoPack,
                    AmmoReward = new C_ChestAmmo[0]
                };
                if (won)
                {
                    result.ChestDetail = OpenChest(p, result.ChestType, (int)result.ChestType);
                    p.Info.WinsCount++;
                    p.WinSeries++;
                    p.WinSeriesMax = Math.Max(p.WinSeriesMax, p.WinSeries);
                    if (result.Cup == 3)
                    {
                        p.Win3Star++;
                    }
                    Progress(p, "WinBattle", 1);
                }
                else
                {
                    p.WinSeries = 0;
                }
                p.Info.Trophy = Math.Max(0, p.Info.Trophy + result.Trophy);
                p.MaxTrophy = Math.Max(p.MaxTrophy, p.Info.Trophy);
                p.Info.Arena = tables.ArenaFor(p.Info.Trophy);
                p.Info.Metal += result.MetalReward;
                p.Battles++;
                Progress(p, "PlayBattle", 1);
                battle.Results[p.Id] = result;
                p.LastResult = result;
                if (battle.AI)
                {
                    p.Battle = null;
                }
                else if (p != leaver)
                {
                    Send(p, "GameMode", GameStatus.End);
                }
            }
        }
    }
}
