/*
 * Builds an ammo card. Initial sets the kind icon, sprite, level and total damage from shared
 * player and cache data, and wires the click to report the ammo id. It also starts a coroutine
 * that rotates the card into a fan, then plays a sound and the flip animation. Hide plays the hide
 * animation and destroys the card shortly after.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TankAmmoButton : MonoBehaviour
{
	private int _ammoId = -1;

	public Image skullIcon;

	public Image healthIcon;

	public Image shieldIcon;

	public Button btn;

	public Action<int> Click;

	public Text txtLevel;

	public Text txtDamage;

	public Image bulletIcon;

	public ListOfSprites sprites;

	public Animator anim;

	public RectTransform rectTransform;

	public int GetId()
	{
		return _ammoId;
	}

	private void btn_Click()
	{
		if (Click != null)
		{
			Click(_ammoId);
		}
	}

	public void Initial(int ammoId, int ammoIndex, int totalCount, Action<int> clickAction)
	{
		bool isHealthy = C_AmmoInfo.IsHealthyAmmo(ammoId);
		bool isShield = C_AmmoInfo.IsShieldAmmo(ammoId);
		// The skull shows for any ammo that is neither healing nor shield.
		skullIcon.enabled = (!isHealthy && !isShield);
		healthIcon.enabled = isHealthy;
		shieldIcon.enabled = isShield;
		Click = clickAction;
		btn.onClick.AddListener(btn_Click);
		// Each card waits an extra 0.1 seconds per index before flipping, so the cards flip one
		// after another.
		StartCoroutine(_Flip(0.1f * ammoIndex, ammoIndex, totalCount, 12f));
		_ammoId = ammoId;
		bulletIcon.sprite = sprites.sprites[ammoId];
		// Ammo the player does not own is shown at level 1.
		int ammoLevel = 1;
		C_PlayerAmmo c_PlayerAmmo = (from x in SharedInfo.playerInfo.PlayerAmmoes
			where x.AmmoId == ammoId
			select x).FirstOrDefault();
		if (c_PlayerAmmo != null)
		{
			ammoLevel = c_PlayerAmmo.Level;
		}
		GameBullet gameBullet = new List<GameBullet>(SharedInfo.cache.AllBulletsInfo).Find((GameBullet x) => x.bltID == ammoId);
		UpdateAmmoValue updateAmmoValue = null;
		float multiplier = 1f;
		if (SharedInfo.cache.updateAmmoValues != null)
		{
			updateAmmoValue = SharedInfo.cache.updateAmmoValues.FirstOrDefault((UpdateAmmoValue x) => x.Level == ammoLevel);
			switch (gameBullet.type)
			{
			case BulletType.Ligh:
				multiplier = updateAmmoValue.type1;
				break;
			case BulletType.Medium:
				multiplier = updateAmmoValue.type2;
				break;
			case BulletType.Heavy:
				multiplier = updateAmmoValue.type3;
				break;
			case BulletType.Special:
				// Special bullets take the multiplier of their sub-type; any other sub-type keeps
				// the multiplier at 1.
				switch (gameBullet.subType)
				{
				case BulletType.Ligh:
					multiplier = updateAmmoValue.type1;
					break;
				case BulletType.Medium:
					multiplier = updateAmmoValue.type2;
					break;
				case BulletType.Heavy:
					multiplier = updateAmmoValue.type3;
					break;
				}
				break;
			}
			int damageSum = 0;
			GameBullet gameBullet2 = SharedInfo.cache.AllBulletsInfo.FirstOrDefault((GameBullet x) => x.bltID == ammoId);
			if (gameBullet2 != null)
			{
				foreach (int damage in gameBullet2.Damage)
				{
					damageSum += damage;
				}
			}
			txtLevel.text = string.Format(MessaageManager.GetMessage(6), ammoLevel);
			// Damage values are summed, scaled and truncated, so damages 10 and 20 with multiplier
			// 1.5 show 45.
			txtDamage.text = ((int)(damageSum * multiplier)).ToString();
		}
	}

	private IEnumerator _Flip(float delay, int index, int count, float baseRotation)
	{
		yield return new WaitForSeconds(0.1f);
		// Spreads the cards evenly around zero in steps of baseRotation degrees: with count 3 and
		// 12, indexes 0, 1 and 2 get 12, 0 and -12.
		float value = 0f - index * baseRotation + (count / 2f - 0.5f) * baseRotation;
		// Converted to radians because Quaternion.EulerAngles takes radians.
		value = value * (float)Math.PI / 180f;
		float tMax = 0.2f;
		float t = 0f;
		while (t < tMax)
		{
			t += Time.deltaTime;
			rectTransform.localRotation = Quaternion.EulerAngles(0f, 0f, Mathf.Lerp(0f, value, t / tMax));
			yield return null;
		}
		rectTransform.localRotation = Quaternion.EulerAngles(0f, 0f, value);
		yield return new WaitForSeconds(delay);
		SFXManager.instance.PlayInstance("cardFlip", SFXType.UI);
		Flip();
	}

	public void Flip()
	{
		anim.SetTrigger("Flip");
	}

	public void Hide()
	{
		anim.SetTrigger("Hide");
		// Destruction waits 0.5 seconds, leaving time for the Hide animation to run.
		UnityEngine.Object.Destroy(base.gameObject, 0.5f);
	}
}
