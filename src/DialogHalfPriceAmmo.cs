/*
 * Shows an offer of one bullet type bought with oil, drawn as a stack of cards that is dealt out
 * when the purchase goes through. The creator sets BulletId, OilReq, socket and the other fields,
 * then calls Initial, which fills the texts and icons and builds the card stack in cards. A click
 * on btn5x checks oil and orders through socket.OrderDOT. On success it starts the ADD coroutine,
 * which spawns one flying icon per card, removes cards from the end of the list and counts
 * txtCount down to zero.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;
public class DialogHalfPriceAmmo : Dialog {
    public GameObject skullIcon;
    public GameObject healthIcon;
    public GameObject shieldIcon;
    public Transform transformCardLocation;
    public Button btn5x;
    public int BulletId;
    public int OilReq;
    public int GemReq;
    public int buyCountOil { get; set; }
    public int buyCountGem { get; set; }
    /// <summary>
    /// Number of bullets in the offer; it sets the cards stacked, the count shown and the icons
    /// dealt.
    /// </summary>
    public int _Count = 5;
    public ListOfSprites bulletSprites;
    public Text txtCount;
    public Text txtPrice5x;
    public Text txtBulletName;
    public Text txtDamage;
    public Text txtComments;

    public Image imgIcon;
    public Image Border;

    public Sprite LightBorder;
    public Sprite MediumBorder;
    public Sprite HeavyBorder;
    public Sprite SpecialBorder;

    public GameObject BulletIconBuyPrefab;
    public bool isSpecial;

    List<GameObject> cards = new List<GameObject>();

    /// <summary>
    /// Cards already dealt by ADD; txtCount shows _Count minus this value.
    /// </summary>
    int Count = 0;

    public bool complete;
    public SignalRConnectionController socket;
    public void Initial() {
        bool healty = C_AmmoInfo.IsHealthyAmmo(BulletId);
        bool shield = C_AmmoInfo.IsShieldAmmo(BulletId);
        // The skull shows only when the ammo is neither healing nor shield ammo.
        skullIcon.active = !healty && !shield;
        healthIcon.active = healty;
        shieldIcon.active = shield;
        if (isSpecial) {
            btn5x.gameObject.active = false;
        }
        btn5x.onClick.AddListener(btn5x_Click);
        imgIcon.sprite = bulletSprites.sprites[BulletId];
        txtPrice5x.text = OilReq.ToString();
        if (OilReq > SharedInfo.resources.Oil) {
            txtPrice5x.color = Color.red;
        }
        int damage = 0;
        // The damage shown is the sum of every Damage entry of each cached bullet whose id
        // matches.
        foreach (GameBullet bi in SharedInfo.cache.AllBulletsInfo) {
            if (bi.bltID == BulletId) {
                foreach (int d in bi.Damage) {
                    damage += d;
                }
            }
        }
        txtDamage.text = damage.ToString();
        txtBulletName.text = MessaageManager.GetBulletName(BulletId);
        txtComments.text = MessaageManager.GetBulletDiscription(BulletId);
        GameBullet tmpBullet = SharedInfo.cache.AllBulletsInfo.ToList().Find(x => x.bltID == BulletId);
        Sprite tmpSprite = null;
        switch (tmpBullet.type) {
            case BulletType.Ligh:
                tmpSprite = LightBorder;
                break;
            case BulletType.Medium:
                tmpSprite = MediumBorder;
                break;
            case BulletType.Heavy:
                tmpSprite = HeavyBorder;
                break;
        }
        // The special border overrides the type border; a type outside the three cases leaves the
        // sprite null unless the offer is special.
        if (isSpecial) {
            tmpSprite = SpecialBorder;
        }
        Border.sprite = tmpSprite;

        // A bullet above the ammo shop's level keeps the offer visible but not clickable.
        if (tmpBullet.LevelRequire > SharedInfo.menuData.AmmoShop.Level) {
            btn5x.interactable = false;
        }

        txtCount.text = this._Count.ToString();
        // With _Count 5 this makes four copies of Border tilted 8, 6, 4 and 2 degrees, then
        // appends Border itself, so the list runs from most to least tilted.
        for (int i = 0; i < _Count - 1; i++) {
            GameObject temp = Instantiate(Border.gameObject, transformCardLocation);
            temp.transform.localRotation = Quaternion.Euler(0, 0, (_Count - i - 1) * 2);
            cards.Add(temp);
        }
        cards.Add(Border.gameObject);
    }
    void btn5x_Click() {
        // The button is disabled and complete is set only when OrderDOT returns true, so a failed
        // order leaves the offer open for another try.
        if (OilReq <= SharedInfo.resources.Oil) {
            if (socket.OrderDOT(BulletId)) {
                btn5x.interactable = false;
                complete = true;
                AddCount(_Count, false);
            }
        } else {
            if (SFXManager.instance != null) {
                SFXManager.instance.Play("cancel", SFXType.UI);
            }
            MessaageManager.instance.Show(5);
            DialogManager.instance.Show("DialogNotEnoughtResources");
        }
    }
    void AddCount(int cnt, bool ByGem) {
        // Turns the price red if oil is now below it.
        if (OilReq > SharedInfo.resources.Oil) {
            txtPrice5x.color = Color.red;
        }
        StartCoroutine(ADD(cnt));
    }
    IEnumerator ADD(int c) {
        for (int i = 0; i < c; i++) {
            Instantiate(BulletIconBuyPrefab, this.transform).GetComponent<BulletIconChanger>().Initial(imgIcon.sprite, Border.sprite);
            if (cards.Count > 0) {
                // Cards leave from the end of the list, so Border itself goes first and the most
                // tilted copy last.
                GameObject temp = cards[cards.Count - 1];
                cards.Remove(temp);
                Destroy(temp);
            }
            yield return new WaitForSeconds(0.1f);
            Count++;
            txtCount.text = (this._Count - Count).ToString();
        }
    }
}
