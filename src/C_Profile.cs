/*
 * Player profile record: identity strings, win and trophy counters, medal counts, earned
 * achievement ids and avatar lists.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class C_Profile {

    public string Id = "";
    public string DisplayName = "";
    public string DisplayId = "";
    public string ClanName = "";
    public int SelectedAvatar = 1;
    public int ExpLevel = 1;

    public int WinnerSerise;
    public int WinnerSeriseMax;
    public int WinsCount;
    public int Win3Star;
    public int Arena = 1;

    public int Trophy;
    public int MaxTrophy;
    public int GoldMedal { get; set; }
    public int SilverMedal { get; set; }
    public int BronzeMedal { get; set; }
    public List<string> achivementMedals = new List<string>();

    /// <summary>
    /// playerAvatars holds ids while allAvatars holds full entries with gem and metal costs;
    /// neither array is created by default, so both stay null until filled.
    /// </summary>
    public int[] playerAvatars;
    public C_Avatar[] allAvatars;
}

[System.Serializable]
public class C_Avatar {
    public int Id;
    public int GemRequire;
    public int MetalRequire;
}
