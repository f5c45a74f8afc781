using System;
using System.Collections.Generic;
using System.Linq;
using CafeBazaar;
using TapsellSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The shop scene. Gem packs and bundles cost real money: the store's billing takes the payment,
/// its purchase token goes to the server, and gems or bundle contents are granted only from the
/// server's reply with the paid status. Oil and metal packs cost gems. The day's ammo deals and the
/// chests are sold at half price through their dialogs; free ammo and the free chest need a
/// rewarded video watched to the end. Offers come from the cached shop details, fetched once a
/// second while there are none or they have expired. SharedInfo.ShopSceneScrollTo "Gem" opens the
/// list at the gem packs.
/// </summary>
public class ShopSceneController : MonoBehaviour
{
    // The status of a real-money order that the server found paid.
    const int PaidStatus = 1;

    public ShopButton[] gemPacks;
    public ShopButton[] oilPacks;
    public ShopButton[] metalPacks;
    public ShopAmmoButton[] dealAmmo;
    public ShopAmmoButton[] videoAmmo;
    public ShopChestButton[] chests;
    public Button btnVideoChest;
    public ShopBundleButton bundlePrefab;
    public Transform bundlesLocation;
    public BundleItem bundleItemPrefab;
    public Transform bundleItemsLocation;
    public ShopChestDisplayer chestDisplayer;
    public ScrollRect scrollRect;
    public float gemScrollPosition;
    public Button btnBack;

    private SignalRConnectionController socket;
    private List<ShopBundleButton> bundleButtons = new List<ShopBundleButton>();
    private List<BundleItem> bundleItems = new List<BundleItem>();
    private C_ChestDetail bundleChest;
    private ShopButton lastGemPack;
    private List<int> boughtChests = new List<int>();

    void Start()
    {
        socket = GameObject.Find("SignalRConnection").GetComponent<SignalRConnectionController>();
        socket.getShopComplete = getShopComplete;
        socket.orderChestComplete = orderChestComplete;
        socket.orderGemComplete = orderGemComplete;
        socket.orderBundleComplete = orderBundleComplete;
        btnBack.onClick.AddListener(Close);
        btnVideoChest.onClick.AddListener(VideoChest_Click);

        if (SharedInfo.cache.ShopDetails == null || SharedInfo.cache.ShopDetails.RemainingTime_DOT <= DateTime.Now)
        {
            InvokeRepeating("GetShop", 0, 1);
        }
        else
        {
            getShopComplete(SharedInfo.cache.ShopDetails);
        }

        // The menu fetches the bundles only when the arena changes; with none at hand they are
        // fetched here.
        socket.getBundlesComplete = getBundlesComplete;
        if (SharedInfo.cache.ArenaBundles.Count + SharedInfo.cache.SpecialBundles.Count == 0)
        {
            socket.GetBundles();
        }
        else
        {
            ShowBundles();
        }

        scrollRect.verticalNormalizedPosition = SharedInfo.ShopSceneScrollTo == "Gem" ? gemScrollPosition : 1;
        RequestTapsellAd();
    }

    private void getBundlesComplete(C_ArenaBundle[] arenaBundles, C_ArenaBundle[] specialBundles)
    {
        SharedInfo.cache.ArenaBundles = arenaBundles.ToList();
        SharedInfo.cache.SpecialBundles = specialBundles.ToList();
        ShowBundles();
    }

    void ShowBundles()
    {
        foreach (C_ArenaBundle bundle in SharedInfo.cache.ArenaBundles.Concat(SharedInfo.cache.SpecialBundles))
        {
            ShopBundleButton button = Instantiate(bundlePrefab, bundlesLocation);
            button.bundleInfo = bundle;
            button.Click = Bundle_Click;
            button.Init();
            bundleButtons.Add(button);
        }
    }

    void GetShop()
    {
        socket.GetShop();
    }

    private void getShopComplete(C_ShopDetail data)
    {
        CancelInvoke("GetShop");
        SharedInfo.cache.ShopDetails = data;

        SetPacks(gemPacks, ResourceType.Toman, GemPack_Click, data.gemPack1, data.gemPack2, data.gemPack3, data.gemPack4, data.gemPack5, data.gemPack6);
        SetPacks(oilPacks, ResourceType.Gem, (pack, button) => ResourcePack_Click(pack, button, ResourceType.Oil), data.oilPack1, data.oilPack2, data.oilPack3);
        SetPacks(metalPacks, ResourceType.Gem, (pack, button) => ResourcePack_Click(pack, button, ResourceType.Metal), data.metalPack1, data.metalPack2, data.metalPack3);
        SetAmmo(dealAmmo, DealAmmo_Click, data.ammo1, data.ammo2, data.ammo3);
        SetAmmo(videoAmmo, VideoAmmo_Click, data.videoAmmo1, data.videoAmmo2, data.videoAmmo3);

        C_ChestPreview[] offers = { data.chest1, data.chest2, data.chest3 };
        for (int i = 0; i < chests.Length && i < offers.Length; i++)
        {
            C_ChestPreview chest = offers[i];
            if (chest != null)
            {
                chests[i].Id = chest.Id;
                chests[i].Price = chest.GemRequire / 2;
                chests[i].resourceType = ResourceType.Gem;
                chests[i].Click = id => Chest_Click(chest);
            }
        }
    }

    /// <summary>
    /// A missing offer leaves its button at Count 0, which ShopButton shows as not for sale.
    /// </summary>
    void SetPacks(ShopButton[] buttons, ResourceType payWith, Action<C_ShopPack, ShopButton> click, params C_ShopPack[] packs)
    {
        for (int i = 0; i < buttons.Length && i < packs.Length; i++)
        {
            ShopButton button = buttons[i];
            C_ShopPack pack = packs[i];
            if (pack != null)
            {
                button.Id = pack.Id;
                button.Price = pack.Price;
                button.OriginalPrice = pack.OriginalPrice;
                button.Count = pack.Count;
                button.resourceType = payWith;
                button.Click = id => click(pack, button);
            }
        }
    }

    /// <summary>
    /// Ammo offers are priced in oil (free ones at 0). A Count of -1 marks an offer already taken.
    /// </summary>
    void SetAmmo(ShopAmmoButton[] buttons, Action<C_ShopAmmo, ShopAmmoButton> click, params C_ShopAmmo[] offers)
    {
        for (int i = 0; i < buttons.Length && i < offers.Length; i++)
        {
            ShopAmmoButton button = buttons[i];
            C_ShopAmmo offer = offers[i];
            if (offer != null)
            {
                button.AmmoId = offer.Id;
                button.Price = offer.Price;
                button.Count = offer.Count;
                button.resourceType = ResourceType.Oil;
                button.Click = id => click(offer, button);
            }
        }
    }

    /// <summary>
    /// An unpaid purchase ends here: nothing is sent and nothing is granted.
    /// </summary>
    void GemPack_Click(C_ShopPack pack, ShopButton button)
    {
        lastGemPack = button;
        BazaarBilling.Purchase("gemPack" + pack.Id, (paid, token) =>
        {
            if (paid)
            {
                socket.OrderGem(pack.Id, token);
            }
        });
    }

    private void orderGemComplete(C_OrderGem order)
    {
        if (order.status != PaidStatus)
        {
            return;
        }
        SharedInfo.resources.Gem += order.gem;
        lastGemPack.Collect(order.gem);
    }

    /// <summary>
    /// ShopButton has already refused the tap when the gems are short. The gems go and the pack
    /// comes only when the order was sent.
    /// </summary>
    void ResourcePack_Click(C_ShopPack pack, ShopButton button, ResourceType resource)
    {
        DialogAcceptBuy dlg = DialogManager.instance.Show("DialogAcceptBuy", "", MessaageManager.GetMessage(4), (Dialog res) =>
        {
            if (!socket.OrderPack(pack.Id))
            {
                MessaageManager.instance.Show(1);
                return;
            }
            SharedInfo.resources.Gem -= pack.Price;
            if (resource == ResourceType.Oil)
            {
                SharedInfo.resources.Oil += pack.Count;
            }
            else
            {
                SharedInfo.resources.Metal += pack.Count;
            }
            button.Collect(pack.Count);
        }) as DialogAcceptBuy;
        dlg.resourceType = ResourceType.Gem;
        dlg.value = pack.Price;
    }

    /// <summary>
    /// The dialog checks the oil and orders the deal, but leaves the oil to its opener: it is taken
    /// when the dialog closes on a bought deal, which then shows as taken.
    /// </summary>
    void DealAmmo_Click(C_ShopAmmo offer, ShopAmmoButton button)
    {
        DialogHalfPriceAmmo dialog = DialogManager.instance.Show("DialogHalfPriceAmmo", "", "", onClosed: (Dialog res) =>
        {
            if (((DialogHalfPriceAmmo)res).complete)
            {
                SharedInfo.resources.Oil -= offer.Price;
                offer.Count = -1;
                button.Count = -1;
            }
        }) as DialogHalfPriceAmmo;
        dialog.BulletId = offer.Id;
        dialog.OilReq = offer.Price;
        dialog._Count = offer.Count;
        dialog.socket = socket;
        dialog.Initial();
    }

    void VideoAmmo_Click(C_ShopAmmo offer, ShopAmmoButton button)
    {
        DialogVideoAmmo dialog = DialogManager.instance.Show("DialogVideoAmmo", "", "", onClosed: (Dialog res) =>
        {
            if (((DialogVideoAmmo)res).complete)
            {
                offer.Count = -1;
                button.Count = -1;
            }
        }) as DialogVideoAmmo;
        dialog.BulletId = offer.Id;
        dialog._Count = offer.Count;
        dialog.socket = socket;
        dialog.RequestTapsellAd = RequestTapsellAd;
        dialog.Initial();
    }

    /// <summary>
    /// The dialog checks the gems and asks for confirmation before its OkAction. A chest bought
    /// here shows as bought when opened again.
    /// </summary>
    void Chest_Click(C_ChestPreview chest)
    {
        DialogBuyHalfPriceChest dialog = DialogManager.instance.Show("DialogBuyHalfPriceChest", "", "", (Dialog res) =>
        {
            if (!socket.OrderHalfPriceChest(chest.Id))
            {
                MessaageManager.instance.Show(1);
                return;
            }
            SharedInfo.resources.Gem -= chest.GemRequire / 2;
            boughtChests.Add(chest.Id);
        }, (Dialog res) => { }) as DialogBuyHalfPriceChest;
        dialog.ChestData = chest;
        dialog.buyed = boughtChests.Contains(chest.Id);
    }

    /// <summary>
    /// Like the video ammo, the chest is ordered only for a view that was both completed and
    /// rewarded. With no video held it says so and asks for one.
    /// </summary>
    void VideoChest_Click()
    {
        DialogManager.instance.Show("DialogVideoChest", "", "", (Dialog res) =>
        {
            if (SharedInfo.tapsellAd.ad == null)
            {
                MessaageManager.instance.Show("در حال حاظر ویدیو موجود نیست");
                RequestTapsellAd();
                return;
            }
            Tapsell.showAd(SharedInfo.tapsellAd.ad, GameSettings.TAPSELL_ShowOptions);
            Tapsell.setRewardListener((result) =>
            {
                SharedInfo.tapsellAd.ad = null;
                if (result.completed && result.rewarded)
                {
                    socket.OrderVideoChest();
                }
                RequestTapsellAd();
            });
        });
    }

    /// <summary>
    /// Metal, oil and gems are added here; the ammo and materials are kept by the server. The chest
    /// prefab is picked as in the ammo shop.
    /// </summary>
    private void orderChestComplete(int orderStatus, C_ChestDetail chestDetail)
    {
        SharedInfo.resources.Metal += chestDetail.Metal;
        SharedInfo.resources.Oil += chestDetail.Oil;
        SharedInfo.resources.Gem += chestDetail.Gem;
        chestDisplayer.Show(chestDetail.ChestId + 2, chestDetail);
    }

    /// <summary>
    /// An unpaid purchase ends here: nothing is sent and nothing is granted.
    /// </summary>
    void Bundle_Click(string bundleId)
    {
        BazaarBilling.Purchase(bundleId, (paid, token) =>
        {
            if (paid)
            {
                socket.OrderBundle(bundleId, token);
            }
        });
    }

    /// <summary>
    /// A paid bundle is added and then shown item by item (each tap goes to the first item still
    /// up), its chest last.
    /// </summary>
    private void orderBundleComplete(C_BundleDetails bundle)
    {
        if (bundle.status != PaidStatus)
        {
            return;
        }
        SharedInfo.resources.Metal += bundle.Metal;
        SharedInfo.resources.Oil += bundle.Oil;
        SharedInfo.resources.Gem += bundle.Gem;
        foreach (ShopBundleButton button in bundleButtons)
        {
            if (button.bundleInfo.Type + button.bundleInfo.Id == bundle.BundleId)
            {
                button.Disable();
            }
        }

        AddBundleItem(bundle.Metal, 0, 0);
        AddBundleItem(bundle.Oil, 0, 0);
        AddBundleItem(bundle.Gem, 0, 0);
        AddBundleItem(0, bundle.tankLevel, bundle.TankId);
        bundleChest = bundle.chestDetail;
        ShowBundleChest();
    }

    void AddBundleItem(int value, int tankLevel, int tankId)
    {
        if (value <= 0 && tankId == 0)
        {
            return;
        }
        BundleItem item = Instantiate(bundleItemPrefab, bundleItemsLocation);
        item.Init(value, tankLevel, tankId);
        item.LastClick = () =>
        {
            bundleItems.Remove(item);
            ShowBundleChest();
        };
        bundleItems.Add(item);
    }

    void ShowBundleChest()
    {
        if (bundleItems.Count == 0 && bundleChest != null)
        {
            orderChestComplete(0, bundleChest);
            bundleChest = null;
        }
    }

    /// <summary>
    /// Tapsell's answer is kept in SharedInfo.tapsellAd for the video dialogs.
    /// </summary>
    void RequestTapsellAd()
    {
        if (SharedInfo.tapsellAd.ad != null)
        {
            return;
        }
        Tapsell.requestAd(GameSettings.TAPSELL_ZONE_Default, true, ad =>
        {
            SharedInfo.tapsellAd.ad = ad;
            SharedInfo.tapsellAd.AdError = TapsellAdvertisement.AdErrorType.None;
        },
        noAd => SharedInfo.tapsellAd.AdError = TapsellAdvertisement.AdErrorType.NotAvailable,
        error => SharedInfo.tapsellAd.AdError = TapsellAdvertisement.AdErrorType.Error,
        noNetwork => SharedInfo.tapsellAd.AdError = TapsellAdvertisement.AdErrorType.Error,
        expiring => SharedInfo.tapsellAd.ad = null);
    }

    void Close()
    {
        if (SFXManager.instance != null)
        {
            SFXManager.instance.Play("close", SFXType.UI);
        }
        SceneManager.LoadScene("mainMenuScene");
    }

    void Update()
    {
        if (bundleItems.Count > 0 && Input.GetMouseButtonDown(0))
        {
            bundleItems[0].Click();
        }

        // Escape, the Android back key, leaves only when no dialog is open.
        if (Input.GetKeyDown(KeyCode.Escape) && !DialogManager.instance.HasDialog())
        {
            Close();
        }
    }
}
