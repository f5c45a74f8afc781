/*
 * Builds a scrollable grid of the player's bullets in light, medium and heavy sections and returns
 * the chosen id to whoever opened it. Start lays out each non-empty section as a header panel
 * followed by rows of seven buttons, keeping a running negative y offset in currentPanelHeight
 * that finally sizes the scroll content. If lastSelectedBulletId is among the bullets, Start turns
 * its offset into a normalized scroll target that FixedUpdate eases toward; otherwise the list
 * eases to the bottom. A button click stores the id, closes the dialog and calls OkAction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
public class DialogSelectBullet : Dialog
{
	public float smoothTime = 0.3f;
	[Range(0.0f, 1.0f)]
	public float m_MinThrehold;
	[Range(0.0f, 1.0f)]
	public float m_MaxThrehold;
	bool m_Allow;
	public int SelectedBulletId { get; set; }
	/// <summary>
	/// -1 means no earlier choice.
	/// </summary>
	public int lastSelectedBulletId = -1;
	public GameObject scrollablePanel;
	public SelectBulletButton SelectBulletButtonPrefab;
	public List<GameBullet> allBullets;

	public ListOfSprites sprites;
	public RectTransform LightPanel;
	public RectTransform MediumPanel;
	public RectTransform HeavyPanel;
	public ScrollRect scrollRect;
	/// <summary>
	/// Holds a raw y offset during Start and a 0 to 1 scroll position afterwards; -1 marks that no
	/// button matched.
	/// </summary>
	private float scrollPos = -1;
	private float yVelocity;
	private bool playAnimation;
	public BulletInfoPanel bulletInfoPanel;

	/// <summary>
	/// Cached tank whose id and level both match the selected ones, or null when none does; its
	/// damage feeds the info panel.
	/// </summary>
	private C_TankInfo myTank;
	void Start()
	{
		foreach(C_TankInfo t in SharedInfo.cache.AllTanks) {
			if(t.Id == SharedInfo.profileData.SelectedTankId && t.Level == SharedInfo.profileData.SelectedTankLevel) {
				myTank = t;
				break;
			}
		}
		// Buttons sit at x = 18 + 135 * column - 47 and y = offset + 45, so column 0 lands at -29
		// and column 6 at 781.
		Vector2 bPos = new Vector2(-47, 45);
		int COLUMNWIDTH = 135;
		int ROWHEIGHT = 165;
		int COLUMNCOUNT = 7;
		int cnt = 0;
		float currentPanelHeight = 0;
		int panelHeaderHeight = 85;
		int spaceOfPanels = 5;
		// Sections stack downward: an 85 header, a 5 gap, then rows. With 8 light bullets the
		// first row sits at -90 and the second at -255, and the medium header starts from -420
		// after the last row's 165.
		List<GameBullet> current = allBullets.FindAll(xx => xx.type == BulletType.Ligh);
		if (current.Count > 0) {
			currentPanelHeight -= panelHeaderHeight;
			LightPanel.gameObject.active = true;
			// All three panels take their x from MediumPanel and their width from LightPanel, so
			// only their y and height differ.
			LightPanel.anchoredPosition = new Vector2(MediumPanel.anchoredPosition.x, currentPanelHeight + 5);
			// One row per started row of seven: 3 or 7 bullets give (0 + 1) * 165 + 5 = 170, and
			// 8 bullets give (1 + 1) * 165 + 5 = 335, the rows the running offset steps down.
			LightPanel.sizeDelta = new Vector2(LightPanel.sizeDelta.x, (((current.Count - 1) / COLUMNCOUNT + 1) * ROWHEIGHT) + 5);
			currentPanelHeight -= spaceOfPanels;
		}
		foreach (GameBullet b in current)
		{

			// column is the index within the row (0-6) and row the row index. Every seventh bullet
			// starts a new row, which moves the offset down by ROWHEIGHT.
			int column = cnt % COLUMNCOUNT;
			int row = cnt / COLUMNCOUNT;
			if (column == 0 && row > 0)
			{
				currentPanelHeight -= ROWHEIGHT;
			}

			GameObject temp = Instantiate(SelectBulletButtonPrefab.gameObject, scrollablePanel.transform);
			RectTransform rTemp = temp.GetComponent<RectTransform>();
			rTemp.anchoredPosition = new Vector2(18 + COLUMNWIDTH * column + bPos.x, currentPanelHeight + bPos.y);
			rTemp.localScale = new Vector3(1f, 1f, 1f);
			SelectBulletButton sbb = temp.GetComponent<SelectBulletButton>();
			sbb.bulletId = b.bltID.Get();
			sbb.sprite = sprites.sprites[b.bltID.Get()];
			sbb.count = b.Count.Get();
			sbb.OnClick = (x) => SelectBulletButton_Click(x);
			cnt++;
			// Records a target 65 below this button's row.
			if (b.bltID == lastSelectedBulletId) {
				scrollPos = currentPanelHeight - 65;
			}
		}
		// Steps past the last row, which the loop itself never subtracts.
		if (current.Count > 0) {
			currentPanelHeight -= ROWHEIGHT;
		}
		cnt = 0;
		current = allBullets.FindAll(xx => xx.type == BulletType.Medium);
		if (current.Count > 0) {
			currentPanelHeight -= panelHeaderHeight;
			MediumPanel.gameObject.active = true;
			MediumPanel.anchoredPosition = new Vector2(MediumPanel.anchoredPosition.x, currentPanelHeight + 5);
			MediumPanel.sizeDelta = new Vector2(LightPanel.sizeDelta.x, (((current.Count - 1) / COLUMNCOUNT + 1) * ROWHEIGHT) + 5);
			currentPanelHeight -= spaceOfPanels;
		}
		foreach (GameBullet b in current)
		{
			int column = cnt % COLUMNCOUNT;
			int row = cnt / COLUMNCOUNT;
			if (column == 0 && row > 0)
			{
				currentPanelHeight -= ROWHEIGHT;
			}

			GameObject temp = Instantiate(SelectBulletButtonPrefab.gameObject, scrollablePanel.transform);
			RectTransform rTemp = temp.GetComponent<RectTransform>();
			rTemp.anchoredPosition = new Vector2(18 + COLUMNWIDTH * column + bPos.x, currentPanelHeight + bPos.y);
			rTemp.localScale = new Vector3(1f, 1f, 1f);
			SelectBulletButton sbb = temp.GetComponent<SelectBulletButton>();
			sbb.bulletId = b.bltID.Get();
			sbb.sprite = sprites.sprites[b.bltID.Get()];
			sbb.count = b.Count.Get();
			sbb.OnClick = (x) => SelectBulletButton_Click(x);
			cnt++;
			if (b.bltID == lastSelectedBulletId) {
				scrollPos = currentPanelHeight - 65;
				
			}

		}
		if (current.Count > 0) {
			currentPanelHeight -= ROWHEIGHT;
		}
		cnt = 0;
		current = allBullets.FindAll(xx => xx.type == BulletType.Heavy);
		if (current.Count > 0) {
			currentPanelHeight -= panelHeaderHeight;
			HeavyPanel.gameObject.active = true;
			HeavyPanel.anchoredPosition = new Vector2(MediumPanel.anchoredPosition.x, currentPanelHeight + 5);
			HeavyPanel.sizeDelta = new Vector2(LightPanel.sizeDelta.x, (((current.Count - 1) / COLUMNCOUNT + 1) * ROWHEIGHT) + 5);
			currentPanelHeight -= spaceOfPanels;
		}
		foreach (GameBullet b in current)
		{
			int column = cnt % COLUMNCOUNT;
			int row = cnt / COLUMNCOUNT;
			if (column == 0 && row > 0)
			{
				currentPanelHeight -= ROWHEIGHT;
			}

			GameObject temp = Instantiate(SelectBulletButtonPrefab.gameObject, scrollablePanel.transform);
			RectTransform rTemp = temp.GetComponent<RectTransform>();
			rTemp.anchoredPosition = new Vector2(18 + COLUMNWIDTH * column + bPos.x, currentPanelHeight + bPos.y);
			rTemp.localScale = new Vector3(1f, 1f, 1f);
			SelectBulletButton sbb = temp.GetComponent<SelectBulletButton>();
			sbb.bulletId = b.bltID.Get();
			sbb.sprite = sprites.sprites[b.bltID.Get()];
			sbb.count = b.Count.Get();
			sbb.OnClick = (x) => SelectBulletButton_Click(x);
			cnt++;
			if (b.bltID == lastSelectedBulletId) {
				scrollPos = currentPanelHeight - 65;
			}

		}
		if (current.Count > 0) {
			currentPanelHeight -= ROWHEIGHT;
		}
		// The offset only decreases, so its absolute value is the full content height.
		scrollablePanel.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollablePanel.GetComponent<RectTransform>().sizeDelta.x, Mathf.Abs(currentPanelHeight));
		playAnimation = true;
		if (scrollPos != -1) {
			// Converts to a normalized position where 1 is the top: a target of -155 in content
			// 700 deep gives 1 - 155/700 ≈ 0.78.
			scrollPos = 1f - Mathf.Abs(scrollPos / currentPanelHeight);
		}
		else {
			scrollPos = 0f;
		}
	}

	void SelectBulletButton_Click(int bulletId)
	{
		SelectedBulletId = bulletId;
		// Close runs before OkAction, whose handler reads the SelectedBulletId set just above.
		Close();
		OkAction(this);
	}

	void btnTir_OnPointerDown(Transform trans, int bltId,  Vector2 pointerPos)
	{
		// Places the info panel 120 units right of and 60 below the pressed button, then shows it
		// with the tank's damage and the player's level for that ammo.
		bulletInfoPanel.transform.position = new Vector3(trans.position.x + 120, trans.position.y - 60, trans.position.z);
		                                                       
		int level = SharedInfo.playerInfo.PlayerAmmoes.FirstOrDefault(x => x.AmmoId == bltId).Level;
		bulletInfoPanel.Show(bltId, myTank.Damage, level);
	}


	void btnTir_OnPointerUp()
	{
		bulletInfoPanel.Hide();
	}


	void FixedUpdate()
	{
		if (scrollRect != null && playAnimation)
		{

			scrollRect.verticalNormalizedPosition = Mathf.SmoothDamp(scrollRect.verticalNormalizedPosition, scrollPos, ref yVelocity, smoothTime);
			// Stops once the position is no more than 0.02 above the target; any position below it
			// also ends the ease.
			if (scrollRect.verticalNormalizedPosition - scrollPos <= 0.02f)
			{
				playAnimation = false;
			}

		}
	}

}
