/*
 * Shows the buy-or-upgrade confirmation for one tank. Start fills in the price, caption, preview
 * model, XP reward and description from the public fields, so those fields must be set before
 * Start runs. Pressing OK picks metal or gems to pay with and, if the player can afford it, opens
 * a DialogAcceptBuy; accepting that closes this dialog and fires OkAction. Update recolors the
 * price each frame against the player's current resources.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DialogUpgradeTank : Dialog
{
	public DialogManager dialogManager { get; set; }
	public Text txtTankDescription;
	public Text txtTankName;
	public Text txtXP;
	public Button OkButton;
	public Button CancelButton;
	public ResourceType resourceType;
	public int MetalReq;
	public int GemReq;
	public Text txtResourceValue;

	public TwoPartBarController BarHealth;
	public TwoPartBarController BarAttack;
	public TwoPartBarController BarFuel;
	public TwoPartBarController BarMovePower;

	public CanvasTankController[] tanks;
	public int TankLevel;
	public bool isMaxLevel;
	public bool Buy;

	public GameObject gemIcon;
	public GameObject metalIcon;

	public int TankId;

	// Use this for initialization
	void Start()
	{
		// A positive metal price is shown; otherwise the gem price is shown, even when it is zero.
		if (MetalReq > 0)
		{
			txtResourceValue.text = MetalReq.ToString();
		}
		else
		{
			txtResourceValue.text = GemReq.ToString();
		}

		if (Buy)
			Caption.text = MessaageManager.GetMessage(521);
		else if (!isMaxLevel)
			Caption.text = MessaageManager.GetMessage(520);
		else
		{
			Caption.text = MessaageManager.GetMessage(522);
			OkButton.gameObject.active = false;
		}

		// The gem icon appears only for a gem-only price; any metal price, or both prices at zero,
		// shows the metal icon.
		if (MetalReq == 0 && GemReq > 0)
		{
			metalIcon.active = false;
			gemIcon.active = true;
		}
		else
		{
			gemIcon.active = false;
			metalIcon.active = true;
		}

		OkButton.onClick.AddListener(OkButton_Click);

		// Only the preview whose TankId matches is shown, and its displayed level halves the tank
		// level: TankLevel 3 gives (3+2)/2 = 2, or (3+1)/2 = 2 at max level; TankLevel 4 gives 3,
		// or 2 at max level.
		for (int i = 0; i < tanks.Length; i++)
		{
			if (tanks[i].TankId == TankId)
			{
				tanks[i].gameObject.SetActive(true);
				if (isMaxLevel)
					tanks[i].level = (TankLevel + 1) / 2;
				else
					tanks[i].level = (TankLevel + 2) / 2;
			}
			else
				tanks[i].gameObject.SetActive(false);
		}

		txtTankName.text =
			MessaageManager.GetTankName(TankId) + " " + string.Format(MessaageManager.GetMessage(506), TankLevel);
		if (!isMaxLevel)
		{
			// An upgrade shows the XP of the next level's record and a purchase shows the current
			// level's; First throws if the cache has no such record.
			if (!Buy)
				txtXP.text = SharedInfo.cache.AllTanks.First(x => x.Id == TankId && x.Level == TankLevel + 1).EarnXP.ToString();
			else
				txtXP.text = SharedInfo.cache.AllTanks.First(x => x.Id == TankId && x.Level == TankLevel).EarnXP.ToString();
		}
		else
		{
			txtXP.gameObject.SetActive(false);
			txtXP.transform.parent.gameObject.SetActive(false);
		}

		// Descriptions are consecutive message ids, starting at 2150 for TankId 1.
		txtTankDescription.text = MessaageManager.GetMessage(2150 + TankId - 1);
	}

	void CancelButton_Click()
	{
		// The dialog closes before CancelAction runs.
		Close();
		if (CancelAction != null)
			CancelAction(this);
	}

	void OkButton_Click()
	{
		bool notEnoght = false;
		float value = 0;
		string txt = "";
		var rt = ResourceType.Metal;
		// A zero metal price means the tank costs gems only. Otherwise metal is used if it covers
		// the price, and gems are used only as a fallback when metal falls short.
		if (MetalReq==0 && GemReq <= SharedInfo.resources.Gem.Get())
		{
			notEnoght = false;
			value = GemReq;
			txt = MessaageManager.GetMessage(4);
			rt = ResourceType.Gem;
		}
		else if (MetalReq == 0 && GemReq > SharedInfo.resources.Gem.Get())
		{
			if (SFXManager.instance != null)
				SFXManager.instance.Play("cancel", SFXType.UI);
			MessaageManager.instance.Show(5);
			DialogManager.instance.Show("DialogNotEnoughtResources");
			notEnoght = true;
		}
		else if (MetalReq <= SharedInfo.resources.Metal)
		{
			notEnoght = false;
			value = MetalReq;
			txt = MessaageManager.GetMessage(4);
		}
		else if (MetalReq > SharedInfo.resources.Metal && GemReq <= SharedInfo.resources.Gem)
		{
			notEnoght = false;
			value = GemReq;
			txt = MessaageManager.GetMessage(2);
			rt = ResourceType.Gem;
		}
		else
		{
			if (SFXManager.instance != null)
				SFXManager.instance.Play("cancel", SFXType.UI);
			MessaageManager.instance.Show(5);
			DialogManager.instance.Show("DialogNotEnoughtResources");
			notEnoght = true;
		}

		if (notEnoght==false)
		{
			// Accepting the confirmation closes this dialog and fires OkAction; declining steps
			// the tutorial sub-step back from 6 to 5, undoing the advance made just below.
			var dlg = (DialogAcceptBuy)dialogManager.Show("DialogAcceptBuy", "", txt, res =>
			{
				Close();
				if (OkAction != null)
					OkAction(this);

			}, res =>
			{
				if (TutorialManager.StepNumber == 40 && TutorialManager.SubStepNumber == 6)
					TutorialManager.SubStepNumber--;

			});

			if (TutorialManager.StepNumber == 40 && TutorialManager.SubStepNumber == 5)
				TutorialManager.SubStepNumber++;

			// The confirmation's amount and resource are set after Show has returned the dialog.
			dlg.value = (int)value;
			dlg.resourceType = rt;
			dlg.IsRed = false;
		}
	}

	void Update()
	{
		bool isRed = false;

		// With a metal price only metal is checked, so the text turns red whenever metal is short.
		if (MetalReq <= 0)
		{
			txtResourceValue.text = GemReq.ToString();
			if (GemReq <= SharedInfo.resources.Gem.Get())
				isRed = false;
			else
				isRed = true;
		}
		else
		{
			if (MetalReq > SharedInfo.resources.Metal)
				isRed = true;

			txtResourceValue.text = MetalReq.ToString();
		}

		if (isRed)
			txtResourceValue.color = Color.red;
		else
			txtResourceValue.color = Color.white;
	}
}
