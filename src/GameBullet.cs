/*
 * Holds one ammo type's stats, price and count, plus its per-level upgrade requirements. Count
 * keeps a -1 sentinel for infinite ammo, which only IsInfinit can set or clear. The static helpers
 * test a bullet id against fixed id lists and map an upgrade resource name to a 1-based id.
 * GetUpdateRequires and GetUpdateResource let a caller look up the next level's requirements and
 * step through its nonzero resources one at a time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameBullet
{
	public List<AmmoUpdateRequire> Updates = new List<AmmoUpdateRequire>();
	public SafeInt bltID;
	public string Name = "blt";
	public bool Enabled;
	public BulletType type;
	public BulletType subType = BulletType.Medium;

	/// <summary>
	/// Each of these three checks is a plain membership test of the id in its own fixed list, and
	/// an id may appear in more than one list.
	/// </summary>
	public static bool IsMoveLinear(int bltId)
	{
		int[] arr = new[] { 25, 26, 27, 28, 49 };
		foreach (var i in arr)
			if (i == bltId)
				return true;
		return false;
	}

	public static bool IsGhost(int bltId)
	{
		int[] arr = new[] { 18, 27, 49 };
		foreach (var i in arr)
			if (i == bltId)
				return true;
		return false;
	}

	public static bool IsSplash(int bltId)
	{
		int[] arr = new[] { 8, 9, 10, 13, 15, 17, 21, 30, 31, 32, 45, 47, 51 };
		foreach (var i in arr)
			if (i == bltId)
				return true;
		return false;
	}

	/// <summary>
	/// -1 means infinite; any other stored value is kept at zero or above.
	/// </summary>
	private SafeInt count = 0;
	public SafeInt Count
	{
		get
		{
			return count;
		}
		set
		{
			// Once the count is infinite, assignments are ignored, so neither a refill nor a
			// decrement can end infinite ammo; negative values clamp to 0.
			if (count == -1)
				return;
			if (value >= 0)
				count = value.Get();
			else
				count = 0;
		}
	}

	public bool IsInfinit
	{
		get
		{
			if (count < 0)
				return true;
			else
				return false;
		}
		// Setting true stores the -1 sentinel; setting false resets the count to 0 only when it is
		// infinite, leaving a finite count unchanged.
		set
		{
			if (value)
				count = -1;
			else if (count < 0)
				count = 0;
		}
	}

	public int[] Damage;
	public float Takhrib;
	public float DamageRadius;
	public float TakhribRadius;
	public int RemainingTime;
	public int LevelRequire;

	public int MetalRequire;
	public int OilRequire;
	public int GemRequire;

	public bool isEmpty
	{
		get
		{
			// Infinite ammo (-1) is not empty; only an exact 0 is.
			if (this.count == 0)
			{
				return true;
			}
			return false;
		}
	}

	#region update

	/// <summary>
	/// Returns the requirement record for thisLevel + 1, or null when there is none, for example at
	/// the top level.
	/// </summary>
	public AmmoUpdateRequire GetUpdateRequires(int thisLevel)
	{
		return this.Updates.FirstOrDefault(x => x.level == thisLevel + 1);
	}

	/// <summary>
	/// The search starts at 1, so an empty Updates list yields level 1.
	/// </summary>
	public int GetMaxLevel()
	{
		int level = 1;
		foreach (AmmoUpdateRequire gb in Updates)
		{
			if (gb.level > level)
				level = gb.level;
		}
		return level;
	}

	/// <summary>
	/// Returns the 1-based position of the name in this list, for example 2 for "Wood", and -1 for
	/// an unknown name; matching is case-sensitive.
	/// </summary>
	public static int GetAmmoResId(string ammoResName)
	{
		int index = (new List<string>
			   {
				   "GunPowder",
				   "Wood",
				   "Stone",
				   "Pellet",
				   "Rope",
				   "Screw",
				   "Fire",
				   "ChemicalMaterials",
				   "Battery",
				   "GearWheel",
				   "Wick",
				   "Wire",
				   "Gas",
				   "SteelFoil",
				   "Uranium",
				   "Chip",
				   "Talisman",
				   "C4",
				   "Amber"
			   }).FindIndex(x => x == ammoResName);

		if (index < 0)
			return -1;
		return index + 1;

	}

	/// <summary>
	/// index is 1-based and counts only the resources this record actually requires, in the fixed
	/// order tested below, which differs from the list in GetAmmoResId. With GunPowder 0, SteelFoil
	/// 5 and Wood 3, index 1 yields SteelFoil, index 2 yields Wood and index 3 returns false. The
	/// ref outputs are written only when true is returned, so a caller can loop from 1 until false.
	/// resValue is the player's current stock of that resource.
	/// </summary>
	public bool GetUpdateResource(AmmoUpdateRequire aur, int index, ref string resName, ref int resReq, ref int resValue)
	{
		var counter = 1;

		if (aur.GunPowder != 0)
		{
			if (counter == index)
			{
				resName = "GunPowder";
				resReq = aur.GunPowder;
				resValue = SharedInfo.resources.Res_GunPowder.Get();
				return true;
			}
			counter++;
		}

		if (aur.SteelFoil != 0)
		{
			if (counter == index)
			{
				resName = "SteelFoil";
				resReq = aur.SteelFoil;
				resValue = SharedInfo.resources.Res_SteelFoil.Get();
				return true;
			}
			counter++;
		}

		if (aur.Wood != 0)
		{
			if (counter == index)
			{
				resName = "Wood";
				resReq = aur.Wood;
				resValue = SharedInfo.resources.Res_Wood.Get();
				return true;
			}
			counter++;
		}

		if (aur.Stone != 0)
		{
			if (counter == index)
			{
				resName = "Stone";
				resReq = aur.Stone;
				resValue = SharedInfo.resources.Res_Stone.Get();
				return true;
			}
			counter++;
		}

		if (aur.ChemicalMaterials != 0)
		{
			if (counter == index)
			{
				resName = "ChemicalMaterials";
				resReq = aur.ChemicalMaterials;
				resValue = SharedInfo.resources.Res_ChemicalMaterials.Get();
				return true;
			}
			counter++;
		}

		if (aur.Battery != 0)
		{
			if (counter == index)
			{
				resName = "Battery";
				resReq = aur.Battery;
				resValue = SharedInfo.resources.Res_Battery.Get();
				return true;
			}
			counter++;
		}

		if (aur.GearWheel != 0)
		{
			if (counter == index)
			{
				resName = "GearWheel";
				resReq = aur.GearWheel;
				resValue = SharedInfo.resources.Res_GearWheel.Get();
				return true;
			}
			counter++;
		}

		if (aur.Uranium != 0)
		{
			if (counter == index)
			{
				resName = "Uranium";
				resReq = aur.Uranium;
				resValue = SharedInfo.resources.Res_Uranium.Get();
				return true;
			}
			counter++;
		}

		if (aur.Chip != 0)
		{
			if (counter == index)
			{
				resName = "Chip";
				resReq = aur.Chip;
				resValue = SharedInfo.resources.Res_Chip.Get();
				return true;
			}
			counter++;
		}

		if (aur.Talisman != 0)
		{
			if (counter == index)
			{
				resName = "Talisman";
				resReq = aur.Talisman;
				resValue = SharedInfo.resources.Res_Talisman.Get();
				return true;
			}
			counter++;
		}

		if (aur.Pellet != 0)
		{
			if (counter == index)
			{
				resName = "Pellet";
				resReq = aur.Pellet;
				resValue = SharedInfo.resources.Res_Pellet.Get();
				return true;
			}
			counter++;
		}

		if (aur.Rope != 0)
		{
			if (counter == index)
			{
				resName = "Rope";
				resReq = aur.Rope;
				resValue = SharedInfo.resources.Res_Rope.Get();
				return true;
			}
			counter++;
		}

		if (aur.Screw != 0)
		{
			if (counter == index)
			{
				resName = "Screw";
				resReq = aur.Screw;
				resValue = SharedInfo.resources.Res_Screw.Get();
				return true;
			}
			counter++;
		}

		if (aur.Fire != 0)
		{
			if (counter == index)
			{
				resName = "Fire";
				resReq = aur.Fire;
				resValue = SharedInfo.resources.Res_Fire.Get();
				return true;
			}
			counter++;
		}

		if (aur.Wick != 0)
		{
			if (counter == index)
			{
				resName = "Wick";
				resReq = aur.Wick;
				resValue = SharedInfo.resources.Res_Wick.Get();
				return true;
			}
			counter++;
		}

		if (aur.Gas != 0)
		{
			if (counter == index)
			{
				resName = "Gas";
				resReq = aur.Gas;
				resValue = SharedInfo.resources.Res_Gas.Get();
				return true;
			}
			counter++;
		}

		if (aur.Wire != 0)
		{
			if (counter == index)
			{
				resName = "Wire";
				resReq = aur.Wire;
				resValue = SharedInfo.resources.Res_Wire.Get();
				return true;
			}
			counter++;
		}

		if (aur.C4 != 0)
		{
			if (counter == index)
			{
				resName = "C4";
				resReq = aur.C4;
				resValue = SharedInfo.resources.Res_C4.Get();
				return true;
			}
			counter++;
		}

		if (aur.Amber != 0)
		{
			if (counter == index)
			{
				resName = "Amber";
				resReq = aur.Amber;
				resValue = SharedInfo.resources.Res_Amber.Get();
				return true;
			}
			counter++;
		}


		// Reached when index is below 1 or beyond the number of nonzero requirements.
		return false;

	}

	#endregion update
}
