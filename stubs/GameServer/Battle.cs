// Stands in for the game server's battles: one record per battle, against the bot or between two
// connected players.
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// What an online battle waits for next: every player's report of that phase.
    /// </summary>
    public enum BattlePhase
    {
        Ready,
        Move,
        Target,
        Shot,
        NextTurn,
        End
    }

    public class Battle
    {
        public string Id;
        public bool AI;
        public List<Player> Humans = new List<Player>();
        public C_PlayerState[] States;
        public List<C_PlayerAmmo> BotAmmo = new List<C_PlayerAmmo>();
        public int MapId;
        public int BackgroundId;

        public BattlePhase Phase = BattlePhase.Ready;
        public int Turn = 1;
        public HashSet<string> Started = new HashSet<string>();
        public Dictionary<string, C_Position> Positions = new Dictionary<string, C_Position>();
        public Dictionary<string, C_Target> Targets = new Dictionary<string, C_Target>();
        public Dictionary<string, float> Healths = new Dictionary<string, float>();
        public HashSet<string> HealthReports = new HashSet<string>();
        public Dictionary<string, int> Rage = new Dictionary<string, int>();
        public Dictionary<string, float[]> Heights = new Dictionary<string, float[]>();
        public Dictionary<string, C_GameResult> Results = new Dictionary<string, C_GameResult>();

        /// <summary>
        /// The last message of each phase, sent again to a player who repeats a report.
        /// </summary>
        public C_Position[] LastPositions;
        public C_Target[] LastTargets;
        public C_PlayerHealth[] LastHealths;
        public float[] LastHeights;
        public List<C_Bomb> LastBombs;

        public C_PlayerState State(string id)
        {
            foreach (C_PlayerState state in States)
            {
                if (state.Id == id)
                {
                    return state;
                }
            }
            return null;
        }
    }
}
