/*
 * Holds the player's currency and crafting-material amounts as SafeInt fields, with static helpers
 * that price metal and oil in gems. Metal and Oil are int-typed views over TotalMetal and
 * TotalOil.
 */
using UnityEngine;


public class Resource
{
    public static int MetalPerGem = 50;
    public static int OilPerGem = 40;

    public static int CalculateMetalToGem(int metal)
    {
        // Rounds up, so a partial gem counts as a whole one: 120 metal gives 120 / 50 = 2.4, which
        // becomes 3 gems, and 0 metal costs 0 gems.
        return Mathf.CeilToInt((float)metal / MetalPerGem);
    }

    public static int CalculateOilToGem(int oil)
    {
        return Mathf.CeilToInt((float)oil / OilPerGem);
    }

    public int Metal
    {
        // Reads go through SafeInt.Get, and the setter relies on SafeInt accepting an int by
        // assignment.
        get { return TotalMetal.Get(); }
        set { TotalMetal = value; }
    }

    public int Oil
    {
        get { return TotalOil.Get(); }
        set { TotalOil = value; }
    }

    public SafeInt TotalMetal = 0;
    public SafeInt TotalOil = 0;
    
    public SafeInt Gem = new SafeInt();
    public SafeInt XP = new SafeInt();
    public SafeInt Coin = new SafeInt(0);
	
	//Base	
	public SafeInt Res_GunPowder 	= new SafeInt(0); //پودر باروت
	public SafeInt Res_SteelFoil 	= new SafeInt(0);	//ورق فولادی
	
	//Common
	public SafeInt Res_Wood = new SafeInt(0);	//تخته چوب
	public SafeInt Res_Stone = new SafeInt(0);	//آجر
	public SafeInt Res_ChemicalMaterials = new SafeInt(0);	//مواد شیمیائی
	public SafeInt Res_Battery = new SafeInt(0);	//باطری
	
	//Rare
	public SafeInt Res_GearWheel = new SafeInt(0);	//چرخ دنده
	public SafeInt Res_Uranium = new SafeInt(0);	//اورانیوم
	public SafeInt Res_Chip = new SafeInt(0);	//تراشه
	public SafeInt Res_Talisman = new SafeInt(0);	//طلسم
	
	//Bullet
	public SafeInt Res_Pellet = new SafeInt(0); 	//چربی
	public SafeInt Res_Rope = new SafeInt(0);  	//طناب
	public SafeInt Res_Screw = new SafeInt(0); 	//گیره
	public SafeInt Res_Fire = new SafeInt(0); 	//آتش
	public SafeInt Res_Wick = new SafeInt(0); 	//فتیله
	public SafeInt Res_Gas = new SafeInt(0); 		//گاز
	public SafeInt Res_Wire = new SafeInt(0); 	//سیم
	public SafeInt Res_C4 = new SafeInt(0); 		//مواد منفجره
	public SafeInt Res_Amber = new SafeInt(0); 	//کهربا
}
