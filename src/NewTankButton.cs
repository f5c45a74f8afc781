/*
 * Fills one tank card from cached tank data. Initial collects the level entries for a tank id,
 * shows the matching 3D model, and draws the price of the next level, a level requirement or a
 * no-further-level message. BuyTank and Upgrade later change the private TankLevel and call
 * ReDraw, which repeats the drawing using that stored level. The shop level and resources are read
 * from SharedInfo at draw time, so the card reflects changes to them only when it is redrawn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewTankButton : MonoBehaviour
{
	private int TankId;

	private int TankLevel;

	public Text txtTankName;

	public Text txtGem;

	public Text txtMetal;

	public Text txtLevelReq;

	public GameObject gemIcon;

	public GameObject metalIcon;

	public CanvasTankController[] tanks;

	public GameObject lockObject;

	public GameObject levelUpObject;

	public Image borderImage;

	/// <summary>
	/// Holds only the cached entries whose Id equals the tank passed to Initial, one per level;
	/// GetTankInfo and Upgrade search it.
	/// </summary>
	private List<C_TankInfo> allTanks = new List<C_TankInfo>();

	public int GetTankId()
	{
		return TankId;
	}

	public void Initial(List<C_TankInfo> _tanks, int tId, int lvl)
	{
		foreach (C_TankInfo allTank in SharedInfo.cache.AllTanks)
		{
			if (allTank.Id == tId)
			{
				allTanks.Add(allTank);
			}
		}
		TankId = tId;
		// Tank names sit at message id 2099 plus the tank id, so tank 3 reads message 2102.
		txtTankName.text = MessaageManager.GetMessage(2099 + TankId);
		foreach (CanvasTankController canvasTankController in tanks)
		{
			if (canvasTankController.TankId == TankId)
			{
				canvasTankController.gameObject.active = true;
				if (lvl > 0)
				{
					// Two tank levels share one model level: lvl 1 or 2 gives 1, and 3 or 4 gives
					// 2; zero or below falls back to 1.
					canvasTankController.level = (lvl + 1) / 2;
				}
				else
				{
					canvasTankController.level = 1;
				}
			}
			else
			{
				canvasTankController.gameObject.active = false;
			}
		}
		// The costs shown are those of the next level, so an unowned tank (lvl 0) shows the level
		// 1 price.
		C_TankInfo tankInfo = GetTankInfo(lvl + 1);
		if (tankInfo != null)
		{
			txtGem.text = tankInfo.GemRequire.ToString();
			txtMetal.text = tankInfo.MetalRequire.ToString();
			// Within the current shop level, an owned tank drops the lock, while an unowned one
			// shows it and hides the level-up marker.
			if (tankInfo.LevelRequire <= SharedInfo.menuData.TankShop.Level)
			{
				if (lvl < 1)
				{
					levelUpObject.active = false;
					lockObject.active = true;
				}
				else
				{
					lockObject.active = false;
				}
				txtLevelReq.gameObject.active = false;
				// A zero metal price keeps the gem label and hides the metal one; otherwise the
				// gem label is hidden instead.
				if (tankInfo.MetalRequire <= 0)
				{
					txtMetal.gameObject.active = false;
					metalIcon.gameObject.active = false;
				}
				else
				{
					txtGem.gameObject.active = false;
					gemIcon.active = false;
					if (SharedInfo.resources.Metal < tankInfo.MetalRequire)
					{
						txtMetal.color = Color.red;
					}
					else
					{
						txtMetal.color = Color.white;
					}
				}
			}
			else
			{
				txtLevelReq.gameObject.active = true;
				txtGem.gameObject.active = false;
				txtMetal.gameObject.active = false;
				gemIcon.active = false;
				metalIcon.active = false;
				levelUpObject.active = false;
				base.GetComponent<Image>().color = Color.gray;
				txtLevelReq.text = string.Format(MessaageManager.GetMessage(506), tankInfo.LevelRequire);
				foreach (CanvasTankController canvasTankController in tanks)
				{
					if (canvasTankController.TankId == TankId)
					{
						canvasTankController.SetGrayMaterial();
					}
				}
			}
		}
		else
		{
			// No entry exists for the next level, so all prices and markers are hidden and message
			// 507 is shown.
			txtLevelReq.text = MessaageManager.GetMessage(507);
			txtMetal.gameObject.active = false;
			txtGem.gameObject.active = false;
			gemIcon.active = false;
			metalIcon.active = false;
			levelUpObject.active = false;
			lockObject.active = false;
		}
	}

	private void Start()
	{
	}

	/// <summary>
	/// Sets the model level directly, without the halving done in Initial and ReDraw.
	/// </summary>
	public void SetLevel(int level)
	{
		foreach (CanvasTankController canvasTankController in tanks)
		{
			if (canvasTankController.TankId == TankId)
			{
				canvasTankController.level = level;
			}
		}
	}

	private void ReDraw()
	{
		foreach (CanvasTankController canvasTankController in tanks)
		{
			if (canvasTankController.TankId == TankId)
			{
				canvasTankController.gameObject.active = true;
				if (TankLevel > 0)
				{
					canvasTankController.level = (TankLevel + 1) / 2;
				}
				else
				{
					canvasTankController.level = 1;
				}
			}
			else
			{
				canvasTankController.gameObject.active = false;
			}
		}
		// Same steps as in Initial, driven by the stored TankLevel instead of a parameter.
		C_TankInfo tankInfo = GetTankInfo(TankLevel + 1);
		if (tankInfo != null)
		{
			txtGem.text = tankInfo.GemRequire.ToString();
			txtMetal.text = tankInfo.MetalRequire.ToString();
			if (tankInfo.LevelRequire <= SharedInfo.menuData.TankShop.Level)
			{
				if (TankLevel < 1)
				{
					levelUpObject.active = false;
					lockObject.active = true;
				}
				else
				{
					lockObject.active = false;
				}
				txtLevelReq.gameObject.active = false;
				if (tankInfo.MetalRequire <= 0)
				{
					txtMetal.gameObject.active = false;
					metalIcon.gameObject.active = false;
				}
				else
				{
					txtGem.gameObject.active = false;
					gemIcon.active = false;
					if (SharedInfo.resources.Metal < tankInfo.MetalRequire)
					{
						txtMetal.color = Color.red;
					}
					else
					{
						txtMetal.color = Color.white;
					}
				}
			}
			else
			{
				txtLevelReq.gameObject.active = true;
				txtGem.gameObject.active = false;
				txtMetal.gameObject.active = false;
				gemIcon.active = false;
				metalIcon.active = false;
				levelUpObject.active = false;
				base.GetComponent<Image>().color = Color.gray;
				txtLevelReq.text = string.Format(MessaageManager.GetMessage(506), tankInfo.LevelRequire);
				foreach (CanvasTankController canvasTankController in tanks)
				{
					if (canvasTankController.TankId == TankId)
					{
						canvasTankController.SetGrayMaterial();
					}
				}
			}
		}
		else
		{
			txtLevelReq.gameObject.active = true;
			txtLevelReq.text = MessaageManager.GetMessage(507);
			txtMetal.gameObject.active = false;
			txtGem.gameObject.active = false;
			gemIcon.active = false;
			metalIcon.active = false;
			levelUpObject.active = false;
			lockObject.active = false;
		}
	}

	public void BuyTank()
	{
		TankLevel = 1;
		ReDraw();
	}

	/// <summary>
	/// Only levels present in allTanks are accepted; any other lvl leaves the card unchanged.
	/// </summary>
	public void Upgrade(int lvl)
	{
		foreach (C_TankInfo allTank in allTanks)
		{
			if (allTank.Id == TankId && lvl == allTank.Level)
			{
				TankLevel = lvl;
				ReDraw();
				break;
			}
		}
	}

	private void Unlock()
	{
	}

	private C_TankInfo GetTankInfo(int _lvl)
	{
		// Levels below 1 are treated as level 1, so GetTankInfo(0) returns the first level's
		// entry.
		if (_lvl < 1)
		{
			_lvl = 1;
		}
		foreach (C_TankInfo allTank in allTanks)
		{
			if (allTank.Id == TankId && allTank.Level == _lvl)
			{
				return allTank;
			}
		}
		return null;
	}
}
