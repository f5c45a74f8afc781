/*
 * Shows one avatar's sprite and price, and runs its purchase confirmation. Start shows the metal
 * price when MetalReq is above zero, otherwise the gem price, in red when the stock in
 * SharedInfo.resources is short. A click does nothing unless Click has a subscriber. It then
 * either raises Click(-1) or opens a DialogAcceptBuy through dialogManager, which must be set
 * beforehand, and raises Click(AvatarId) only on accept.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ButAvatarButton : MonoBehaviour {

	public Text txtvalue;

	public GameObject MetalIcon;
	public GameObject GemIcon;

	public int AvatarId;

	public int MetalReq;

	public int GemReq;

	private Button btn;

	private Image img;

	public ListOfSprites avatars;

	public Action<int> Click;

    public DialogManager dialogManager { get; set; }
	// Use this for initialization
	void Start () 
	{
		btn = GetComponent<Button>();

		img = GetComponent<Image>();

		if(avatars != null && AvatarId <= avatars.sprites.Count)
		{
			// AvatarId is 1-based, so id 3 uses sprites[2].
			img.sprite = avatars.sprites[AvatarId - 1];
		}

		if(MetalReq > 0)
		{
			MetalIcon.active = true;
			GemIcon.active = false;

			// The colour reflects stock at Start only. For example, MetalReq 500 with 300 metal
			// shows a red 500, and this is not refreshed when stock changes later.
			if(MetalReq > SharedInfo.resources.Metal)
				txtvalue.color = Color.red;
			else
				txtvalue.color = Color.white;

			txtvalue.text = MetalReq.ToString();
		}
		else
		{
			MetalIcon.active = false;
			GemIcon.active = true;

			if(GemReq > SharedInfo.resources.Gem)
				txtvalue.color = Color.red;
			else
				txtvalue.color = Color.white;

			txtvalue.text = GemReq.ToString();
		}

		
		btn.onClick.AddListener(btn_Click);
	}

	private void btn_Click()
	{
        if (Click != null)
        {
            string massage = "";

            int resourceValue = 0;
            ResourceType resType = ResourceType.Metal;
            // The branches are tried in order, and the first one that passes fixes the message,
            // resource and amount handed to the dialog.
            if (MetalReq > 0 && MetalReq <= SharedInfo.resources.Metal)
            {
                massage = MessaageManager.GetMessage(MessageId.BuyAvatarWithMetal);
                resType = ResourceType.Metal;
                resourceValue = MetalReq;
            }
            else if (MetalReq > 0 && GemReq <= SharedInfo.resources.Gem)
            {
                massage = MessaageManager.GetMessage(MessageId.BuyAvatarWithGem);
                resType = ResourceType.Gem;
                resourceValue = GemReq;
            }
            else if (MetalReq == 0 && GemReq <= SharedInfo.resources.Gem)
            {
                massage = MessaageManager.GetMessage(MessageId.BuyAvatarWithMetal);
                resType = ResourceType.Gem;
                resourceValue = GemReq;
            }
            else
            {
                // Nothing is affordable here, so it plays a cancel sound, shows a message, reports
                // -1 to Click and opens no dialog.
                if (SFXManager.instance != null)
                    SFXManager.instance.Play("cancel", SFXType.UI);

                MessaageManager.instance.Show(MessageId.NotEnoughResource);
                Click(-1);
                return;
            }

            // Nothing here deducts resources. Accepting only raises Click with AvatarId, and
            // declining does nothing.
            var d = dialogManager.Show("DialogAcceptBuy", "", massage, (res) =>
            {
                Click(AvatarId);
            }, (res) =>
            {
            }) as DialogAcceptBuy;
            d.resourceType = resType;
            d.value = resourceValue;
            d.IsRed = false;
        }
	}

	// Update is called once per frame
	void Update () {
	
	}
}
