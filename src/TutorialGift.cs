using System.Collections.Generic;

/// <summary>
/// What the player gets at a tutorial step.
/// </summary>
[System.Serializable]
public class TutorialGift
{
    public int StepId;
    public int Metal;
    public int Oil;
    public int Gem;
    public List<C_ChestAmmo> Ammo = new List<C_ChestAmmo>();
    public List<C_ChestAmmoResource> AmmoResources = new List<C_ChestAmmoResource>();
}
