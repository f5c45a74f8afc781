/*
 * Holds one shared static list of GameBullet objects; InitBulletes empties it.
 */
using System.Collections.Generic;

public static class ClAllBulletes {
    public static List<GameBullet> AllBulletes = new List<GameBullet>();

    public static void InitBulletes() {
        AllBulletes.Clear();
    }
}
