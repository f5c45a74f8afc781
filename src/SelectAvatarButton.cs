/*
 * Drives one avatar slot in a selection list. An owned avatar shows its 1-based sprite and raises
 * Click on press. A slot with ForBuy set shows gem price panels and greys the sprite; on press it
 * either opens a purchase dialog or reports a shortfall. A confirmed purchase goes through
 * socket.BuyAvatar and unlocks the slot locally only when that returns true. Update keeps
 * SelectedSign in step with IsSelected for owned avatars.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

/// <summary>
/// select avatar button in avatar menu
/// </summary>
public class SelectAvatarButton : MonoBehaviour {

	public Action<int> Click;
	
	public Action<int> Buy;

	public int AvatarId;

    public bool IsSelected;
    public GameObject SelectedSign;

	private Button btn;

    public ListOfSprites avatars;

    public bool ForBuy;

	public GameObject buyPanel;

	public GameObject buyPanelP2;

    public Text txtPrice;

    public SafeInt GemReq;

    public SignalRConnectionController socket;

    public DialogManager dialogManager;
	
	public Image avatar;
	
	public Material grayScaleMaterial;

	// Use this for initialization
	void Start () 
	{
		btn = GetComponent<Button>();
		btn.onClick.AddListener(btn_Click);
		
		if(AvatarId > 0 && AvatarId <= avatars.sprites.Count)
		{
			avatar.sprite = avatars.sprites[AvatarId - 1];
		}

        if (ForBuy)
        {
            buyPanel.active = true;
			buyPanelP2.active = true;
            SelectedSign.active = false;
            txtPrice.text = GemReq.Get().ToString();
			
			avatar.material = grayScaleMaterial;
        }
        else
        {
			buyPanel.active = false;
			buyPanelP2.active = false;
        }
	}

	private void btn_Click()
	{
		if (!ForBuy)
		{
			if (Click != null)
            {
				Click(AvatarId);
			}			
		}
        else
        {
            // Affordability uses the gem count at the moment of the click. For example, 40 gems
            // against a price of 50 takes the shortfall branch.
            if (SharedInfo.resources.Gem >= GemReq.Get())
            {
                DialogAcceptBuy d = dialogManager.Show("DialogAcceptBuy", "", MessaageManager.GetMessage(MessageId.BuyAvatarWithMetal),
                    (res) =>
                    {
                        if (socket.BuyAvatar(AvatarId, true))
                        {
                            ForBuy = false;
                            buyPanel.active = false;
							buyPanelP2.active = false;
                            IsSelected = true;
                            // Gems are subtracted locally only after BuyAvatar reports success. On
                            // false, the slot stays for sale and a connection error is shown.
                            SharedInfo.resources.Gem -=GemReq.Get();
							
							// A null material puts the Image back on its default material, which
							// removes the grey look.
							avatar.material = null;

                            if (Click != null)
                            {
                                Click(AvatarId);
                            }
                        }
                        else
                        {
                            MessaageManager.instance.Show(MessageId.ConnectionError);
                        }

                        
                    }, null) as DialogAcceptBuy;
                d.resourceType = ResourceType.Gem;
                d.value = GemReq.Get();
            }
            else
            {
                if (SFXManager.instance != null)
                    SFXManager.instance.Play("cancel", SFXType.UI);

                MessaageManager.instance.Show(MessageId.NotEnoughResource);
                // This second dialog goes through the static DialogManager.instance, not the
                // dialogManager field.
                DialogManager.instance.Show("DialogNotEnoughtResources", "", "",null, null);
            }
            // Buy is raised on every press of a for-sale slot, before any purchase is confirmed
            // and whether or not the avatar was affordable.
            if (Buy != null)
            {
                Buy(AvatarId);
            }
        }
	}

	// Update is called once per frame
	void Update () {
        if (!ForBuy)
        {
            // After a purchase ForBuy is false, so the sign starts following IsSelected from the
            // next frame.
            SelectedSign.active = IsSelected;
        }
	}
}
