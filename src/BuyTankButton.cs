/*
 * Shows one tank shop entry. Each frame it picks the tank's icon sprite and compares the level
 * requirement and cost with the shared shop level and resources. A tank above the shop level is
 * grayed out; otherwise either a metal or a gem price is shown, in red when the player cannot
 * afford it. A click passes TankId to whatever handler was assigned to ClickIcon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuyTankButton : MonoBehaviour
{
	public int TankId;

	public Action<int> ClickIcon;

	public Button btnIcon;

	public Image Icon;

	public List<Sprite> AllTankIcons;

	public Image MetalIcon;

	public Text txtMetalRes;

	public Image GemIcon;

	public Text txtGemRes;

	public Text txtLevelReq;

	public int MetalReq;

	public int GemReq;

	public int LevelReq;

	public Material GrayScaleMaterial;

	public Material NormalMaterial;

	/// <summary>
	/// Last TankId whose sprite was found; -1 forces a lookup on the first frame.
	/// </summary>
	private int lastId = -1;

	private void Start()
	{
		btnIcon.onClick.AddListener(btnIcon_Click);
	}

	private void btnIcon_Click()
	{
		if (ClickIcon != null)
		{
			ClickIcon(TankId);
		}
	}

	private void Update()
	{
		// The lookup repeats every frame until a sprite matches, because lastId only changes on a
		// match.
		if (TankId != lastId && Icon != null && AllTankIcons != null)
		{
			Sprite sprite = null;
			foreach (Sprite allTankIcon in AllTankIcons)
			{
				// Names are compared in lower case after trimming, so TankId 4 needs a sprite
				// named id4l1.
				if (allTankIcon.name.ToLower().Trim() == "id" + TankId + "l1")
				{
					sprite = allTankIcon;
					break;
				}
			}
			if (sprite != null)
			{
				lastId = TankId;
				Icon.sprite = sprite;
			}
		}
		// Above the shop level, the costs are hidden and the icon is grayed out; within it, both are
		// shown as normal again.
		if (LevelReq > SharedInfo.menuData.TankShop.Level)
		{
			txtLevelReq.enabled = true;
			txtLevelReq.text = "سطح " + LevelReq;
			MetalIcon.enabled = false;
			txtMetalRes.enabled = false;
			GemIcon.enabled = false;
			txtGemRes.enabled = false;
			Icon.material = GrayScaleMaterial;
			btnIcon.image.color = Color.gray;
		}
		else
		{
			txtLevelReq.enabled = false;
			Icon.material = NormalMaterial;
			btnIcon.image.color = Color.white;
			// A positive MetalReq wins; otherwise the gem price is shown, even when GemReq is
			// zero.
			if (MetalReq > 0)
			{
				txtMetalRes.text = MetalReq.ToString();
				MetalIcon.enabled = true;
				txtMetalRes.enabled = true;
				GemIcon.enabled = false;
				txtGemRes.enabled = false;
				if (SharedInfo.resources.Metal < MetalReq)
				{
					txtMetalRes.color = Color.red;
				}
				else
				{
					txtMetalRes.color = Color.white;
				}
			}
			else
			{
				txtGemRes.text = GemReq.ToString();
				MetalIcon.enabled = false;
				txtMetalRes.enabled = false;
				GemIcon.enabled = true;
				txtGemRes.enabled = true;
				if (SharedInfo.resources.Gem < GemReq)
				{
					txtGemRes.color = Color.red;
				}
				else
				{
					txtGemRes.color = Color.white;
				}
			}
		}
	}
}
