/*
 * Collects an avatar and a display name for a new player and checks both before calling OkAction
 * and closing.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

using System;

public class DialogSignUp : Dialog {

	public List<SelectAvatarButton> avatars;
	public InputField inputFieldName;
	public Button btnOK;
	public string displayName;
	public Button BtnAddAvatar;
	public GameObject AvatarsPanel;
	public ListOfSprites avatarSprites;
	public Animator HighlightAnimator;
	public Image avatarIcon;
	public int selectedAvatarId = -1;
	// Use this for initialization
	void Start()
	{
		BtnAddAvatar.onClick.AddListener(BtnAddAvatar_Click);
		foreach (SelectAvatarButton b in avatars)
		{
			// Each button reports its avatar id to Avatar_Click.
			b.Click = (x) => Avatar_Click(x);
		}
		foreach (SelectAvatarButton b in avatars)
		{
			b.IsSelected = false;
		}
		btnOK.onClick.AddListener(btnOK_Click);
	}

	private void BtnAddAvatar_Click()
	{
		AvatarsPanel.active = true;
	}

	private void btnOK_Click()
	{
		// The default -1 and an id of 0 both count as no avatar chosen.
		if (selectedAvatarId <= 0)
		{
			HighlightAnimator.Play("SelectBulletBtnRedLight");
			SFXManager.instance.Play("Cancel", SFXType.UI);
			MessaageManager.instance.Show(36);
			return;
		}
		if (inputFieldName.text.Trim().Length == 0)
		{
			MessaageManager.instance.Show(37);
			return;
		}
        // The checks use the trimmed name, so "  ab " fails at length 2, but displayName keeps the
        // untrimmed text.
        if (inputFieldName.text.Trim().Length < 3) {
            MessaageManager.instance.Show(42);
            return;
        }
		displayName = inputFieldName.text;
		OkAction(this);
		this.Close();
	}

	private void Avatar_Click(int avatarid)
	{
		foreach (SelectAvatarButton b in avatars)
		{
			if (b.AvatarId == avatarid)
			{
				b.IsSelected = true;
			}
			else
			{
				b.IsSelected = false;
			}
		}
		selectedAvatarId = avatarid;
		AvatarsPanel.active = false;
		try
		{
			// Sprites are indexed from avatar id 1, so id 1 shows sprites[0]; an id outside the
			// list leaves the icon unchanged because the exception is caught.
			avatarIcon.sprite = avatarSprites.sprites[avatarid - 1];
			avatarIcon.color = Color.white;
		}
		catch
		{

		}
	}



	// Update is called once per frame
	void Update () {
	
	}
}
