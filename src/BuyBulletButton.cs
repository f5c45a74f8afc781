using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ammo shop's tile for one bullet: icon, count, level and oil price. A tap opens
/// DialogBuyAmmo, which takes the price off the local totals for each round bought there. When
/// that dialog closes, the rounds bought are sent over signalRConnection, and the server's
/// BuyAmmoComplete then sets the new count. A tile that is coming soon, or disabled (special ammo
/// that no owned tank grants), takes no taps.
/// </summary>
public class BuyBulletButton : MonoBehaviour
{
    public int BulletId;
    public int LevelRequire;
    public bool CommingSoon;
    public int UnitGemReq;
    public int UnitOilReq;
    public int Count;
    public SignalRConnectionController signalRConnection;

    public ListOfSprites bulletSprites;
    public Image imgIcon;
    public Text txtCount;
    public Text txtLevel;
    public Text txtPrice;
    public GameObject lockObject;
    public GameObject commingSoonObject;
    public Material GrayScaleMaterial;

    private Button btn;
    private bool disabled;
    // Ammo the player has no record of is at level 1.
    private int ammoLevel = 1;

    public RectTransform rectTransform
    {
        get
        {
            return GetComponent<RectTransform>();
        }
    }

    void Awake()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(btn_Click);
    }

    /// <summary>
    /// Redraws the tile; the player's record, when given, brings the level. A negative count is
    /// unlimited ammo and shows no number. The lock shows while the ammo shop is below LevelRequire.
    /// </summary>
    public void Initial(C_PlayerAmmo playerAmmo)
    {
        if (playerAmmo != null)
        {
            ammoLevel = playerAmmo.Level;
        }
        if (BulletId < bulletSprites.sprites.Count)
        {
            imgIcon.sprite = bulletSprites.sprites[BulletId];
        }
        txtCount.gameObject.SetActive(Count >= 0);
        txtCount.text = Count.ToString();
        txtPrice.text = UnitOilReq.ToString();
        ChangeAmmoLevel(ammoLevel);
        lockObject.SetActive(LevelRequire > SharedInfo.menuData.AmmoShop.Level);
        commingSoonObject.SetActive(CommingSoon);
        btn.interactable = !CommingSoon && !disabled;
    }

    public void Disable()
    {
        disabled = true;
        btn.interactable = false;
        imgIcon.material = GrayScaleMaterial;
        imgIcon.color = Color.gray;
    }

    public void ChangeAmmoLevel(int level)
    {
        ammoLevel = level;
        txtLevel.text = string.Format(MessaageManager.GetMessage(6), level);
    }

    /// <summary>
    /// Tutorial step 80: opening the dialog moves sub-step 4 (finger on this tile) to 5 (finger on
    /// the dialog's buy button).
    /// </summary>
    void btn_Click()
    {
        DialogBuyAmmo dialog = DialogManager.instance.Show("DialogBuyAmmo", "", "", onClosed: SendPurchase) as DialogBuyAmmo;
        dialog.BulletId = BulletId;
        dialog.OilReq = UnitOilReq;
        dialog.GemReq = UnitGemReq;
        dialog.isSpecial = SharedInfo.cache.GetBullet(BulletId).type == BulletType.Special;
        dialog.Initial(ammoLevel, false, Count);

        if (TutorialManager.StepNumber == 80 && TutorialManager.SubStepNumber == 4)
        {
            TutorialManager.SubStepNumber++;
        }
    }

    /// <summary>
    /// A purchase that cannot be sent gives the price back. Tutorial step 80: closing before buying
    /// returns sub-step 5 to 4; closing after the buy moves 6 to 7 (finger on the back button).
    /// </summary>
    void SendPurchase(Dialog res)
    {
        DialogBuyAmmo dialog = (DialogBuyAmmo)res;
        if (TutorialManager.StepNumber == 80 && TutorialManager.SubStepNumber == 5)
        {
            TutorialManager.SubStepNumber--;
        }
        else if (TutorialManager.StepNumber == 80 && TutorialManager.SubStepNumber == 6)
        {
            TutorialManager.SubStepNumber++;
        }

        if (dialog.buyCountOil + dialog.buyCountGem == 0)
        {
            return;
        }
        if (!signalRConnection.BuyAmmo(BulletId, dialog.buyCountOil, dialog.buyCountGem))
        {
            SharedInfo.resources.Oil += UnitOilReq * dialog.buyCountOil;
            SharedInfo.resources.Gem += UnitGemReq * dialog.buyCountGem;
            MessaageManager.instance.Show(1);
        }
    }
}
