/*
 * Plays a chest-opening sequence. Show picks the chest prefab matching chestType, turns the chest
 * detail into an ordered list of reward items and spawns the chest. From then on, each fresh press
 * seen by CheckClick in Update goes through Click and ShowChestItem. The first press opens the
 * chest and reveals the first reward, and each later press swaps in the next reward card once the
 * current one allows. The press after the last reveal starts a grid of all rewards that Update
 * fills cell by cell, and a press after the grid is complete closes the display and schedules
 * DestroyAll. ClickCount, items, lastChestItem, showTotal and allDisplayed carry the state between
 * these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UPersian.Utils;

public class ShopChestDisplayer : MonoBehaviour
{
    public SpriteRenderer backgroundSPRndr;
    private Animator animator;
    public Transform ChestLocation;
    public Transform TotalChestLocation;
    public List<ChestController> Chests;
    private ChestController _chest;
    public ChestItemController ChestItemBullet1;
    public ChestItemController ChestItemBullet2;
    public ChestItemController ChestItemBullet3;
    public ChestItemController ChestItemAmmoRes1;
    public ChestItemController ChestItemAmmoRes2;
    public ChestItemController ChestItemAmmoRes3;
    public ChestItemController ChestItemMetal;
    public ChestItemController ChestItemOil;
    public ChestItemController ChestItemGem;
    public ChestItemController TotalChestItem;
    public ChestItemController TotalChestItemAmmo;
    public ChestItemController totalChestItemMetal;
    public ChestItemController TotalChestItemOil;
    public ChestItemController TotalChestItemGem;
    public ListOfSprites BulletesSprites;
    public ListOfSprites ResourceSprites;
    public Sprite MetalSprite;
    public Sprite OilSprite;
    public Sprite GemSprite;
    /// <summary>
    /// Invoked on the closing press, after the fade-out starts.
    /// </summary>
    public Action LastClick;
    private ChestItemController lastChestItem;
    private bool IsEnabled;
    /// <summary>
    /// Index of the next reward to reveal. It reaches items.Count + 1 once the grid has started.
    /// </summary>
    private int ClickCount;
    private List<ChestDetailItem> items = new List<ChestDetailItem>();
    private bool showTotal;
    /// <summary>
    /// Seconds gathered since the last grid cell. Update compares it with eachTime to pace the
    /// grid.
    /// </summary>
    private float tt;
    private float eachTime = 0.05f;
    /// <summary>
    /// Index of the grid cell placed most recently. Show resets it to 0, and the press that starts
    /// the grid places cell 0.
    /// </summary>
    private int totalItemIndex;
    /// <summary>
    /// Set only when the grid has finished; the closing press requires it.
    /// </summary>
    private bool allDisplayed;
    /// <summary>
    /// The grid wraps to a new row after this many cells.
    /// </summary>
    private int itemsInRow = 12;
    /// <summary>
    /// Remembers that the current press was already handled, so holding a finger or button down
    /// fires Click once.
    /// </summary>
    private bool isMouseDown;
    /// <summary>
    /// Holds the grid holders and templates so DestroyAll can remove them.
    /// </summary>
    private List<GameObject> distroyable = new List<GameObject>();
    
    // Methods
    public void Show(int chestType, C_ChestDetail chestDetail, bool enableBGRndr = false)
    {
        // The background is only switched on here, never off.
        if (enableBGRndr)
        {
            this.backgroundSPRndr.enabled = true;
        }
        this.allDisplayed = false;
        // Clearing only drops the references. Objects from an earlier show are destroyed by the
        // DestroyAll call scheduled when it closed, or here if that call is still waiting, so it
        // cannot take this show's chest.
        if (this.IsInvoking("DestroyAll"))
        {
            this.CancelInvoke("DestroyAll");
            this.DestroyAll();
        }
        this.distroyable.Clear();
        this.animator = this.GetComponent<Animator>();
        // The animation is started only when the object is already active; the object itself is
        // activated further down.
        if (this.animator.gameObject.active)
        {
            this.animator.Play("ShopChestDisplayer");
        }
        this.showTotal = false;
        // Resets the reveal state, so a displayer can be shown again after a previous chest.
        this.eachTime = 0.05f;
        this.tt = 0f;
        this.totalItemIndex = 0;
        this.lastChestItem = null;
        this.IsEnabled = false;
        this.ClickCount = 0;
        if (this.items != null)
        {
            this.items.Clear();
        }
        this.gameObject.active = true;
        // items is rebuilt only when a chest prefab matches chestType. With no match, no chest is
        // created and items stays empty.
        foreach (ChestController chest in this.Chests)
        {
            if (chest.ChestId == chestType)
            {
                this.items = new List<ChestDetailItem>();
                // The order of adds is the reveal order: metal, oil, gem, then each bullet, then
                // each ammo resource. Amounts of zero or less are left out.
                if (chestDetail.Metal > 0)
                {
                    this.items.Add(new ChestDetailItem() { type = ChestDetailItemType.Metal, Value = chestDetail.Metal });
                }
                if (chestDetail.Oil > 0)
                {
                    this.items.Add(new ChestDetailItem() { type = ChestDetailItemType.Oil, Value = chestDetail.Oil });
                }
                if (chestDetail.Gem > 0)
                {
                    this.items.Add(new ChestDetailItem() { type = ChestDetailItemType.Gem, Value = chestDetail.Gem });
                }
                foreach (C_ChestAmmo ammo in chestDetail.ChestAmmo)
                {
                    this.items.Add(new ChestDetailItem() { type = ChestDetailItemType.Bullet, BulletId = ammo.AmmoId, Value = ammo.Count });
                }
                // ChestAmmoResource may be null and is then skipped.
                if (chestDetail.ChestAmmoResource != null)
                {
                    foreach (C_ChestAmmoResource resource in chestDetail.ChestAmmoResource)
                    {
                        this.items.Add(new ChestDetailItem() { type = ChestDetailItemType.AmmoResource, BulletId = resource.ResourceId, Value = resource.Count, ammoResType = resource.Type });
                    }
                }
                // The break means only the first prefab with a matching ChestId is used.
                this._chest = UnityEngine.Object.Instantiate<ChestController>(chest, this.ChestLocation);
                this._chest.transform.localPosition = new Vector3(0f, 0f, 0f);
                break;
            }
        }
        // Input polling in Update starts only after the items and chest are in place.
        this.IsEnabled = true;
    }
    public void Click()
    {
        // The chest opens only on the first press. _chest is skipped when it is null.
        if (this.ClickCount == 0 && this._chest != null)
        {
            this._chest.Open();
        }
        this.ShowChestItem();
    }
    private void ShowChestItem()
    {
        // A press arriving while the current card cannot hide yet is ignored entirely, and
        // ClickCount stays the same.
        if (this.lastChestItem != null)
        {
            if (!this.lastChestItem.CanHide)
            {
                return;
            }
            this.lastChestItem.Hide();
        }
        if (this.items != null && this.items.Count > this.ClickCount)
        {
            // The lookup uses the current item's BulletId, but only the Bullet branch reads the
            // result.
            GameBullet bullet = new List<GameBullet>(SharedInfo.cache.AllBulletsInfo).Find(x => x.bltID == this.items[this.ClickCount].BulletId);
            ChestDetailItem item = this.items[this.ClickCount];
            if (item.type == ChestDetailItemType.AmmoResource)
            {
                switch (item.ammoResType)
                {
                    case AmmoResourceType.Common:
                        this.lastChestItem = UnityEngine.Object.Instantiate<ChestItemController>(this.ChestItemAmmoRes1, this.ChestLocation);
                        break;
                    case AmmoResourceType.Rare:
                        this.lastChestItem = UnityEngine.Object.Instantiate<ChestItemController>(this.ChestItemAmmoRes2, this.ChestLocation);
                        break;
                    case AmmoResourceType.Scarce:
                        this.lastChestItem = UnityEngine.Object.Instantiate<ChestItemController>(this.ChestItemAmmoRes3, this.ChestLocation);
                        break;
                }
                // Ammo resource sprites are indexed by id minus one, so resource id 1 uses the
                // first sprite. Bullet sprites below are indexed by id directly.
                this.lastChestItem.icon.sprite = this.ResourceSprites.sprites[item.BulletId - 1];
                this.lastChestItem.textMesh.text = UPersianUtils.FixPersianText(item.Value.ToString());
                this.lastChestItem.txtAmmoName.text = UPersianUtils.RtlFix(MessaageManager.GetAmmoResourceName(item.BulletId));
                this.lastChestItem.txtAmmoType.text = UPersianUtils.RtlFix(MessaageManager.GetAmmoResourceTypeName(item.ammoResType));
            }
            else if (item.type == ChestDetailItemType.Bullet)
            {
                switch (bullet.type)
                {
                    case BulletType.Ligh:
                        this.lastChestItem = UnityEngine.Object.Instantiate<ChestItemController>(this.ChestItemBullet1, this.ChestLocation);
                        break;
                    case BulletType.Medium:
                        this.lastChestItem = UnityEngine.Object.Instantiate<ChestItemController>(this.ChestItemBullet2, this.ChestLocation);
                        break;
                    // Special ammo has no card of its own and shows on the heavy card.
                    case BulletType.Heavy:
                    case BulletType.Special:
                        this.lastChestItem = UnityEngine.Object.Instantiate<ChestItemController>(this.ChestItemBullet3, this.ChestLocation);
                        break;
                }
                this.lastChestItem.icon.sprite = this.BulletesSprites.sprites[item.BulletId];
                this.lastChestItem.textMesh.text = UPersianUtils.FixPersianText(item.Value.ToString());
                this.lastChestItem.txtAmmoName.text = UPersianUtils.RtlFix(MessaageManager.GetBulletName(item.BulletId));
                this.lastChestItem.txtAmmoType.text = UPersianUtils.RtlFix(MessaageManager.GetBulletTypeName(bullet.type));
            }
            else if (item.type == ChestDetailItemType.Metal)
            {
                this.lastChestItem = UnityEngine.Object.Instantiate<ChestItemController>(this.ChestItemMetal, this.ChestLocation);
                this.lastChestItem.icon.sprite = this.MetalSprite;
                this.lastChestItem.textMesh.text = UPersianUtils.FixPersianText(item.Value.ToString());
                this.lastChestItem.txtAmmoName.text = UPersianUtils.RtlFix(MessaageManager.GetMessage(90));
                this.lastChestItem.txtAmmoType.text = "";
            }
            else if (item.type == ChestDetailItemType.Oil)
            {
                this.lastChestItem = UnityEngine.Object.Instantiate<ChestItemController>(this.ChestItemOil, this.ChestLocation);
                this.lastChestItem.icon.sprite = this.OilSprite;
                this.lastChestItem.textMesh.text = UPersianUtils.FixPersianText(item.Value.ToString());
                this.lastChestItem.txtAmmoName.text = UPersianUtils.RtlFix(MessaageManager.GetMessage(89));
                this.lastChestItem.txtAmmoType.text = "";
            }
            else if (item.type == ChestDetailItemType.Gem)
            {
                this.lastChestItem = UnityEngine.Object.Instantiate<ChestItemController>(this.ChestItemGem, this.ChestLocation);
                this.lastChestItem.icon.sprite = this.GemSprite;
                this.lastChestItem.textMesh.text = UPersianUtils.FixPersianText(item.Value.ToString());
                this.lastChestItem.txtAmmoName.text = UPersianUtils.RtlFix(MessaageManager.GetMessage(91));
                this.lastChestItem.txtAmmoType.text = "";
            }
            this.lastChestItem.Show();
            // The chest jumps on every reveal after the first, which comes with Open instead. With
            // three rewards, presses one to three reveal them, press four starts the grid, and a
            // press after the grid ends closes the display.
            if (this.ClickCount != 0)
            {
                this._chest.Jump();
            }
            this.ClickCount++;
            return;
        }
        // This is the tap after the last reveal. Raising ClickCount to Count+1 keeps both this
        // branch and the reveal branch from matching again. The grid starts at index 0, and Update
        // adds the rest; a chest with no rewards has an empty grid, done at once.
        if (this.items != null && this.items.Count == this.ClickCount)
        {
            this.lastChestItem = null;
            this.ClickCount++;
            if (this.items.Count > 0)
                this.ShowTotalItems(0);
            this.showTotal = true;
            return;
        }
        // Closing requires the grid to be finished. DestroyAll runs after 0.15 s, and a Show
        // arriving sooner cancels it and runs it at once.
        if (this.IsEnabled && this.allDisplayed)
        {
            this.IsEnabled = false;
            this.lastChestItem = null;
            this.Invoke("DestroyAll", 0.15f);
            // Update clears showTotal when it sets allDisplayed, so this branch runs on the
            // closing press.
            if (!this.showTotal)
            {
                this.animator.Play("ShopChestDisplayerFadeOut");
                this.IsEnabled = false;
                if (this.LastClick != null)
                {
                    this.LastClick.Invoke();
                }
            }
        }
    }
    private void DestroyAll()
    {
        // distroyable is not cleared here; Show clears it before the next chest.
        if (this._chest != null)
        {
            UnityEngine.Object.Destroy(this._chest.gameObject);
        }
        foreach (GameObject obj in this.distroyable)
        {
            UnityEngine.Object.Destroy(obj);
        }
    }
    private void Update()
    {
        if (!this.IsEnabled)
        {
            return;
        }
        // Presses are checked before the grid advances, so a press in the same frame sees the grid
        // state from the previous frame.
        this.CheckClick();
        if (this.showTotal)
        {
            this.tt += Time.deltaTime;
            // Each cell waits until tt exceeds eachTime, then tt restarts at 0. At 60 frames per
            // second tt passes 0.05 s on the fourth frame (about 0.067 s), so a cell appears
            // roughly every four frames.
            if (this.tt > this.eachTime)
            {
                this.totalItemIndex++;
                if (this.totalItemIndex < this.items.Count)
                {
                    this.tt = 0f;
                    this.ShowTotalItems(this.totalItemIndex);
                    return;
                }
                // When the index reaches items.Count, all cells exist and the closing press is
                // allowed.
                this.showTotal = false;
                this.allDisplayed = true;
            }
        }
    }
    private void ShowTotalItems(int tIndex)
    {
        // Cells are centred per row. With 5 items, lastRow is 0 and rowItems is 5, so x runs from
        // -200 for cell 0 to 200 for cell 4. With 14 items, row 0 holds 12 cells from -550 to 550
        // and row 1 holds 2 at -50 and 50, 150 units higher.
        int column = tIndex % this.itemsInRow;
        int row = tIndex / this.itemsInRow;
        int lastRow = this.items.Count / this.itemsInRow;
        int rowItems = this.itemsInRow;
        if (row == lastRow)
        {
            rowItems = this.items.Count % this.itemsInRow;
        }
        int itemWidth = 100;
        int rowHeight = 150;
        // The new empty object serves only as a template for the holder under TotalChestLocation.
        // Both are kept in distroyable so DestroyAll removes them.
        GameObject template = new GameObject();
        GameObject holder = UnityEngine.Object.Instantiate<GameObject>(template, this.TotalChestLocation);
        this.distroyable.Add(holder);
        holder.transform.localPosition = new Vector3(column * itemWidth - itemWidth * (rowItems - 1) / 2, row * rowHeight, 0f);
        this.distroyable.Add(template.gameObject);
        ChestItemController totalItem = null;
        if (this.items[tIndex].type == ChestDetailItemType.Metal)
        {
            totalItem = UnityEngine.Object.Instantiate<ChestItemController>(this.totalChestItemMetal, holder.transform);
            totalItem.icon.sprite = this.MetalSprite;
        }
        else if (this.items[tIndex].type == ChestDetailItemType.Oil)
        {
            totalItem = UnityEngine.Object.Instantiate<ChestItemController>(this.TotalChestItemOil, holder.transform);
            totalItem.icon.sprite = this.OilSprite;
        }
        else if (this.items[tIndex].type == ChestDetailItemType.Gem)
        {
            totalItem = UnityEngine.Object.Instantiate<ChestItemController>(this.TotalChestItemGem, holder.transform);
            totalItem.icon.sprite = this.GemSprite;
        }
        else if (this.items[tIndex].type == ChestDetailItemType.Bullet)
        {
            totalItem = UnityEngine.Object.Instantiate<ChestItemController>(this.TotalChestItemAmmo, holder.transform);
            totalItem.icon.sprite = this.BulletesSprites.sprites[this.items[tIndex].BulletId];
            // First throws when no cached bullet has this id.
            BulletType bulletType = SharedInfo.cache.AllBulletsInfo.First(x => x.bltID == this.items[tIndex].BulletId).type;
            totalItem.SetBorder(bulletType);
        }
        else if (this.items[tIndex].type == ChestDetailItemType.AmmoResource)
        {
            totalItem = UnityEngine.Object.Instantiate<ChestItemController>(this.TotalChestItem, holder.transform);
            totalItem.icon.sprite = this.ResourceSprites.sprites[this.items[tIndex].BulletId - 1];
            // Ammo resource cells reuse TotalChestItem and adjust the icon scale, while bullet
            // cells instead get a border by bullet type.
            totalItem.SetIconScale();
        }
        totalItem.textMesh.text = UPersianUtils.FixPersianText(this.items[tIndex].Value.ToString());
    }
    private void CheckClick()
    {
        bool pressed = false;
        // On devices only the first touch counts, and it reads as pressed in any phase except
        // Ended. In the editor the left mouse button is used.
        if (!Application.isEditor)
        {
            if (Input.touchCount > 0)
            {
                pressed = Input.touches[0].phase != TouchPhase.Ended;
            }
        }
        else
        {
            pressed = Input.GetMouseButton(0);
        }
        // Click fires only on the change from released to pressed, and releasing re-arms it for
        // the next press.
        if (!this.isMouseDown && pressed)
        {
            this.isMouseDown = true;
            this.Click();
        }
        if (this.isMouseDown && !pressed)
        {
            this.isMouseDown = false;
        }
    }
}
