/*
 * Holds the setup for one battle. By default it is a two-player duel between a local test player
 * and an AI-controlled enemy, on a fixed background id and map id. The constructor fills the
 * players array, and AIAmmoList starts empty.
 */
using System.Collections.Generic;

public class BattleDatas
{
    public bool TrainMode;
    public C_PlayerState[] players;
    public int team = 2;
    public int playersCount;
    public List<C_PlayerAmmo> AIAmmoList = new List<C_PlayerAmmo>();

    public int BackgroundId = 4;
    public int MapId = 17;

    public BattleDatas()
    {
        players = new C_PlayerState[2]; //TwoPlayer duel

        // The two players sit on opposite teams (2 and 1) and have different PositionIndex values;
        // only the enemy sets IsAI and Trophy.
        players[0] = new C_PlayerState() { Id = "TestPlayerId", Team = 2, Damage = 30, Health = 500, TankId = 5, TankLevel = 1, Avatar = 9, DisplayName = "Me", Fuel = 500, PTFuel = 180, Degree = 90, Speed = 500, PositionIndex = 2, achivementMedals = new List<string> { "IP_1" }, Arena=1, BronzeMedal=0, ClanName="", DisplayId="", ExpLevel=1 };
        players[1] = new C_PlayerState() { Id = "TestEnemyId", Team = 1, Health = 500, TankId = 6, TankLevel = 1, Avatar = 12, DisplayName = "AIEnemy", Fuel = 300, PTFuel = 150, Degree = 65, Speed = 500, IsAI = true, Trophy = 100, PositionIndex = 0, achivementMedals = new List<string> { "IP_1" }, Arena = 1, BronzeMedal = 0, ClanName = "", DisplayId = "", ExpLevel = 1 };

    }
}
