/*
 * Shows a read-only chest preview: ammo ranges by quality, oil and metal ranges, the chest model,
 * and the chest's name and description. All the work happens in Start from ChestData, which must
 * be assigned before then.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogChestPreview : Dialog
{
    public C_ChestPreview ChestData;

    public Button OkButton;
    public Text txtOil;
    public Text txtMetal;
    public Text txtAmmoType1;
    public Text txtAmmoType2;
    public Text txtAmmoType3;

    public Transform ChestLocation;
    public List<GameObject> prevChests;


    private void Start()
    {
        bool hasPBest = false;
        bool hasPGood = false;
        int goodCount = 0;
        int bestCount = 0;

        // A positive probability count is shown as a range from 0, and otherwise the absolute
        // count is shown alone.
        if (ChestData.ProbabilityBestAmmoCount > 0)
        {
            bestCount = ChestData.ProbabilityBestAmmoCount;
            hasPBest = true;
        }
        else
        {
            bestCount = ChestData.AbsolutelyBestAmmo;
        }

        if (ChestData.ProbabilityGoodAmmoCount > 0)
        {
            goodCount = ChestData.ProbabilityGoodAmmoCount;
            hasPGood = true;
        }
        else
        {
            goodCount = ChestData.AbsolutelyGoodAmmo;
        }

        string textValue = "";
        if (hasPBest)
        {
            textValue += "0-";
        }
        textValue += bestCount.ToString();
        txtAmmoType3.text = textValue;


        textValue = "";
        if (hasPGood)
        {
            textValue += "0-";
        }
        textValue += goodCount.ToString();
        txtAmmoType2.text = textValue;

        // AmmoCount 8 with a fixed good count of 2 and a fixed best count of 1 gives 5 alone; each
        // probable count raises only the maximum.
        int minAmmoCount = ChestData.AmmoCount - goodCount - bestCount;
        int maxAmmoCount = minAmmoCount;
        if (hasPGood)
        {
            maxAmmoCount += goodCount;
        }
        if (hasPBest)
        {
            maxAmmoCount += bestCount;
        }

        textValue = "";
        if (minAmmoCount == maxAmmoCount)
        {
            textValue = minAmmoCount.ToString();
        }
        else
        {
            textValue = minAmmoCount + "-" + maxAmmoCount;
        }

        txtAmmoType1.text = textValue;

        txtOil.text = ChestData.FromOil.ToString() + "-" + ChestData.ToOil.ToString();
        txtMetal.text = ChestData.FromMetal.ToString() + "-" + ChestData.ToMetal.ToString();

        // chestType starts at 1 here too, and the value minus one indexes both prevChests and the
        // name and description lookups.
        GameObject go = Instantiate(prevChests[(int)ChestData.chestType - 1], ChestLocation);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = new Vector3(1, 1, 1);

        Caption.text = MessaageManager.GetChestName((int)ChestData.chestType - 1);
        Text.text = MessaageManager.GetChestDescription((int)ChestData.chestType - 1);
    }


    // Update is called once per frame
    void Update()
    {
    }
}
