/*
 * Previews a chest bought with gems. Start fills the resource and ammo ranges from ChestData,
 * shows the prefab for the chest type and colors the price by whether the player has enough gems.
 * OkButton_Click either reports the shortage or opens a confirmation dialog whose callback calls
 * OkAction and closes this one.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UPersian.Utils;
public class DialogShopChestPreview : Dialog {

	public C_ChestPreview ChestData;

	public Button OkButton;
	public Text txtOil;
	public Text txtMetal;
	public Text txtAmmoType1;
	public Text txtAmmoType2;
	public Text txtAmmoType3;
	public Text txtResType1;
	public Text txtResType2;
	public Text txtResType3;
	public Text txtPrice;
	public Transform ChestLocation;
	public List<GameObject> prevChests;
	public int ChestIconOffset;

	void Start () {

		txtOil.text = ChestData.FromOil + "-" + ChestData.ToOil;
		txtMetal.text = ChestData.FromMetal + "-" + ChestData.ToMetal;
		// Plain resources are those left after the guaranteed rare and scarce ones: 10 in total
		// with 2 rare and 1 scarce shows x7.
		txtResType1.text = "x" + (ChestData.ResourceCount - (ChestData.AbsolutelyRareResource + ChestData.AbsolutelyScarceResource));
		txtResType2.text = "x" + ChestData.AbsolutelyRareResource;
		txtResType3.text = "x" + ChestData.AbsolutelyScarceResource;

		Debug.Log(ChestData.ToString());
		bool hasPBest = false;
		bool hasPGood = false;
		int best = 0;
		int good = 0;
		// A positive probability count shows that tier as a range from zero; otherwise the
		// guaranteed count is shown alone.
		if (ChestData.ProbabilityBestAmmoCount > 0) {
			best = ChestData.ProbabilityBestAmmoCount;
            hasPBest = true;
		}
		else {
			best = ChestData.AbsolutelyBestAmmo;
		}

		if (ChestData.ProbabilityGoodAmmoCount > 0) {
            good = ChestData.ProbabilityGoodAmmoCount;
            hasPGood = true;
		}
		else {
			good = ChestData.AbsolutelyGoodAmmo;
		}
		
		string bestCountString = "";
		if (hasPBest) {
			bestCountString = "0-" ;
		}
		bestCountString +=  best;
		txtAmmoType3.text = "x" + bestCountString;

		string goodCountString = "";
		if (hasPGood) {
			goodCountString = "0-" ;
		}
		goodCountString +=  good;
		txtAmmoType2.text = "x" + goodCountString;

		// With AmmoCount 10, 3 possible good and 1 guaranteed best, normal reads x6-9, good x0-3
		// and best x1, because normalMax adds back each possible-only count.
		int normalMin = ChestData.AmmoCount - good - best;
        int normalMax = normalMin;

        if(hasPGood) {
            normalMax += good;
        }
        if(hasPBest) {
            normalMax += best;
        }

		string normalCount = "";
		if (normalMin == normalMax) {
			normalCount = normalMin.ToString();
		}
		else {
			normalCount = normalMin + "-" + normalMax;
		}
		txtAmmoType1.text = "x" + normalCount;
		txtPrice.text = ChestData.GemRequire.ToString().FixPersianText();
		// The chest type minus one indexes prevChests and the chest messages, so type 1 uses
		// element 0.
		GameObject temp = Instantiate(prevChests[((int)ChestData.chestType-1)], ChestLocation);
		temp.transform.localPosition = Vector3.zero;
		temp.transform.localScale = new Vector3(1f, 1f, 1f);
		if (SharedInfo.resources.Gem < ChestData.GemRequire) {
			txtPrice.color = Color.red;
		}
		else {
			txtPrice.color = Color.white;
		}
		OkButton.onClick.AddListener(OkButton_Click);
		Caption.text = MessaageManager.GetChestName(((int)ChestData.chestType -1));
		Text.text = MessaageManager.GetChestDescription(((int)ChestData.chestType-1));
    }

	void OkButton_Click() {
		if (SharedInfo.resources.Gem < ChestData.GemRequire) {
			if (SFXManager.instance != null) {
				SFXManager.instance.Play("cancel", SFXType.UI);
			}
			MessaageManager.instance.Show(5);
			DialogManager.instance.Show("DialogNotEnoughtResources");
			return;
		}
		// OkAction and Close run only when the confirmation dialog calls back.
		var dlg = (parentDialogManager.Show("DialogAcceptBuy", "", MessaageManager.GetMessage(4), (res) => {
			OkAction(this);
			this.Close();
		})) as DialogAcceptBuy;
		dlg.resourceType = ResourceType.Gem;
		dlg.value = ChestData.GemRequire;
	}
}
