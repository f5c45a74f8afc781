/*
 * Offers a batch of one bullet type as the reward for watching a video ad through the Tapsell SDK,
 * drawn as a card stack like the oil offer but with no price. The creator sets BulletId, _Count,
 * socket and RequestTapsellAd, then calls Initial to fill the texts and build the stack. A click
 * plays the ad held in SharedInfo.tapsellAd. The reward listener orders the ammo through socket
 * and, on success, runs the ADD coroutine that deals the cards and counts txtCount down.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;
using TapsellSDK;
public class DialogVideoAmmo : Dialog {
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
    /// With the default 0, Initial builds no copies, cards holds only Border, txtCount reads 0 and
    /// ADD deals nothing.
    /// </summary>
    public int _Count = 0;

    List<GameObject> cards = new List<GameObject>();

    int Count = 0;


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

    /// <summary>
    /// It is invoked without a null check when no ad is ready or a view ends unrewarded, so the
    /// creator must assign it.
    /// </summary>
    public System.Action RequestTapsellAd;
    public SignalRConnectionController socket;

    public bool complete;
    public void Initial() {
        bool healty = C_AmmoInfo.IsHealthyAmmo(BulletId);
        bool shield = C_AmmoInfo.IsShieldAmmo(BulletId);
        skullIcon.active = !healty && !shield;
        healthIcon.active = healty;
        shieldIcon.active = shield;
        if (isSpecial) {
            btn5x.gameObject.active = false;
        }
        btn5x.onClick.AddListener(btn5x_Click);
        imgIcon.sprite = bulletSprites.sprites[BulletId];
        int damage = 0;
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
        if (isSpecial) {
            tmpSprite = SpecialBorder;
        }
        Border.sprite = tmpSprite;
        if (tmpBullet.LevelRequire > SharedInfo.menuData.AmmoShop.Level) {
            btn5x.interactable = false;
        }

        txtCount.text = _Count.ToString();
        // With _Count 5 the copies are tilted 8, 6, 4 and 2 degrees, and Border is appended last,
        // so it is the first card removed.
        for (int i = 0; i < _Count - 1; i++) {
            GameObject temp = Instantiate(Border.gameObject, transformCardLocation);
            temp.transform.localRotation = Quaternion.Euler(0, 0, (_Count - i - 1) * 2);
            cards.Add(temp);
        }
        cards.Add(Border.gameObject);
    }

    void btn5x_Click() {
        PlayVideo();
    }

    private bool PlayVideo() {
        // With no ad loaded, each error state except IsLoading shows the same message and requests
        // a new ad; while loading, only a message is shown.
        if (SharedInfo.tapsellAd.ad == null) {
            switch (SharedInfo.tapsellAd.AdError) {
                case TapsellAdvertisement.AdErrorType.None:
                    MessaageManager.instance.Show("در حال حاظر ویدیو موجود نیست");
                    RequestTapsellAd();
                    break;
                case TapsellAdvertisement.AdErrorType.NotAvailable:
                    MessaageManager.instance.Show("در حال حاظر ویدیو موجود نیست");
                    RequestTapsellAd();
                    break;
                case TapsellAdvertisement.AdErrorType.Error:
                    MessaageManager.instance.Show("در حال حاظر ویدیو موجود نیست");
                    RequestTapsellAd();
                    break;
                case TapsellAdvertisement.AdErrorType.IsLoading:
                    MessaageManager.instance.Show("ویدیو در حال بارگذاریست.");
                    break;
            }
            return false;
        }

        Tapsell.showAd(SharedInfo.tapsellAd.ad, GameSettings.TAPSELL_ShowOptions);
        Tapsell.setRewardListener((result) => {
            // Only a completed and rewarded view orders the ammo, and the button is disabled and
            // complete set only if OrderVideoAmmo returns true.
            if (result.completed && result.rewarded) {
                if (socket.OrderVideoAmmo(BulletId)) {
                    complete = true;
                    btn5x.interactable = false;
                    AddCount(_Count, false);
                }
            } else {
                // Any other result drops the stored ad and resets its error to None before
                // requesting another, so the next click finds no ad unless that request has filled
                // it.
                SharedInfo.tapsellAd.ad = null;
                SharedInfo.tapsellAd.AdError = TapsellAdvertisement.AdErrorType.None;
                RequestTapsellAd();
            }
        });
        // Both paths return false, and the click handler ignores the result.
        return false;
    }
    void AddCount(int cnt, bool ByGem) {

        StartCoroutine(ADD(cnt));
    }
    IEnumerator ADD(int c) {
        // Waits a quarter second, then deals one card every 0.1 s, so 5 cards take about 0.75 s.
        yield return new WaitForSeconds(0.25f);
        for (int i = 0; i < c; i++) {
            Instantiate(BulletIconBuyPrefab, this.transform).GetComponent<BulletIconChanger>().Initial(imgIcon.sprite, Border.sprite);
            if (cards.Count > 0) {
                // Cards leave from the end of the list, and txtCount then shows how many remain.
                GameObject temp = cards[cards.Count - 1];
                cards.Remove(temp);
                Destroy(temp);
            }
            yield return new WaitForSeconds(0.1f);
            Count++;
            txtCount.text = (_Count - Count).ToString();
        }
    }
}
