using System;

/// <summary>
/// A message in the player's inbox.
/// </summary>
[System.Serializable]
public class C_Inbox
{
    public DateTime EventDate;
}
