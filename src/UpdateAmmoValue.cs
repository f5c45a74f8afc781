/*
 * Pairs a level with three float values, set either by the all-argument constructor or field by
 * field after the empty one.
 */
#pragma warning disable 0649
using UnityEngine;

[System.Serializable]
public class UpdateAmmoValue
{
    public int Level;
    public float type1;
    public float type2;
    public float type3;

    public UpdateAmmoValue() { }

    public UpdateAmmoValue(int lvl,float typ1,float typ2,float typ3)
    {
        Level = lvl;
        type1 = typ1;
        type2 = typ2;
        type3 = typ3;
    }
}
