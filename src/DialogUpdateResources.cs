/*
 * Fills nineteen text fields with the current counts of resources from SharedInfo.resources.
 * Nothing is filled until a caller invokes Initial, and the labels are a snapshot that does not
 * follow later changes in the counts.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DialogUpdateResources : Dialog
{
    public Text txtGunPowder;
    public Text txtSteelFoil;
    public Text txtWood;
    public Text txtStone;
    public Text txtChemicalMaterials;
    public Text txtBattery;
    public Text txtGearWheel;
    public Text txtUranium;
    public Text txtChip;
    public Text txtTalisman;
    public Text txtPellet;
    public Text txtRope;
    public Text txtScrew;
    public Text txtFire;
    public Text txtWick;
    public Text txtGas;
    public Text txtWire;
    public Text txtC4;
    public Text txtAmber;

    /// <summary>
    /// Must be called by whoever shows the dialog. Every field must be assigned in the inspector,
    /// because a missing Text throws and the remaining labels are left unset.
    /// </summary>
    public void Initial()
    {
        txtBattery.text = SharedInfo.resources.Res_Battery.ToString();
        txtChemicalMaterials.text = SharedInfo.resources.Res_ChemicalMaterials.ToString();
        txtChip.text = SharedInfo.resources.Res_Chip.ToString();
        txtGearWheel.text = SharedInfo.resources.Res_GearWheel.ToString();
        txtGunPowder.text = SharedInfo.resources.Res_GunPowder.ToString();
        txtSteelFoil.text = SharedInfo.resources.Res_SteelFoil.ToString();
        txtStone.text = SharedInfo.resources.Res_Stone.ToString();
        txtTalisman.text = SharedInfo.resources.Res_Talisman.ToString();
        txtUranium.text = SharedInfo.resources.Res_Uranium.ToString();
        txtWood.text = SharedInfo.resources.Res_Wood.ToString();
        txtPellet.text = SharedInfo.resources.Res_Pellet.ToString();
        txtRope.text = SharedInfo.resources.Res_Rope.ToString();
        txtScrew.text = SharedInfo.resources.Res_Screw.ToString();
        txtFire.text = SharedInfo.resources.Res_Fire.ToString();
        txtWick.text = SharedInfo.resources.Res_Wick.ToString();
        txtGas.text = SharedInfo.resources.Res_Gas.ToString();
        txtWire.text = SharedInfo.resources.Res_Wire.ToString();
        txtC4.text = SharedInfo.resources.Res_C4.ToString();
        txtAmber.text = SharedInfo.resources.Res_Amber.ToString();
    }
}
