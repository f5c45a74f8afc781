/*
 * A fireworks shell that faces its velocity in flight. On touching terrain, a player or a
 * tank-named collider, it launches FireworksPart fragments from its position 0.1 seconds apart:
 * three when _3Fireworks is set, otherwise two. Each fragment gets its own ten-entry slice of
 * Damages, a share of TankDamage, the shell's team and player, a color and an upward push. The
 * fragments then burst on their own while this shell freezes and is removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class bltFireworks : Shellik
{
	/// <summary>
	/// Selects the three-fragment burst over the two-fragment one.
	/// </summary>
	public bool _3Fireworks = true;

	public FireworksPart fireworksPart;

	private float CollisionEnterStartTime;

	private List<Object> createdParticles = new List<Object>();

	private static int nn;

	public override void OnCollisionStay2D(Collision2D other)
	{
		// Terrain contact lasting over 0.1 seconds after a recorded terrain entry starts the
		// three-fragment coroutine and destroys the shell in the same call.
		if (CollisionEnterStartTime > 0f && Time.time - CollisionEnterStartTime > 0.1 && other.collider.name.ToLower() == "terrain")
		{
			StartCoroutine(ShotFireworks3());
			Object.Destroy(base.gameObject);
		}
	}

	private void FixedUpdate()
	{
		// Skipped after impact: the frozen body has zero velocity, and Atan2(0, 0) returns 0,
		// which would snap the shell flat.
		if (!explided)
		{
			Vector2 velocity = rg.velocity;
			float z = Mathf.Atan2(velocity.y, velocity.x) * 57.29578f;
			base.transform.rotation = Quaternion.Euler(0f, 0f, z);
		}
	}

	public override void OnCollisionEnter2D(Collision2D other)
	{
		if (other.collider.name.ToLower() == "terrain")
		{
			CollisionEnterStartTime = Time.time;
		}
		if (other.collider.name.ToLower() == "terrain" || other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))
		{
			if (explided)
			{
				return;
			}
			explided = true;
			if (_3Fireworks)
			{
				StartCoroutine(ShotFireworks3());
			}
			else
			{
				StartCoroutine(ShotFireworks2());
			}
			Invoke("removeParticles", 1f);
			GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
			GetComponent<Rigidbody2D>().isKinematic = true;
			GetComponent<CircleCollider2D>().enabled = false;
			// The 0.3 second delay outlasts the staggered spawns at 0, 0.1 and 0.2 seconds, since
			// a coroutine stops once its object is destroyed.
			Object.Destroy(base.gameObject, 0.3f);
		}
	}

	private IEnumerator ShotFireworks3()
	{
		FireworksPart fireworksPart = Object.Instantiate(this.fireworksPart);
		fireworksPart.transform.position = transform.position;
		// Each of the three fragments gets a third of TankDamage.
		fireworksPart._tankDamage = TankDamage / 3;
		// Fragment one copies Damages[0..9] and the later ones take [10..19] and [20..29], so
		// Damages needs 30 entries here.
		int[] array = new int[10];
		for (int i = 0; i < 10; i++)
		{
			array[i] = Damages[i];
		}
		fireworksPart.damages = array;
		fireworksPart.playerId = playerId;
		fireworksPart._team = _team;
		fireworksPart.color = Color.red;
		float angle = 90f;
		float power = 65f;
		// The force is the unit vector for angle scaled by BulletShotPower and power/100, so
		// 65 gives 65% of the shot power.
		fireworksPart.GetComponent<Rigidbody2D>().AddForce(new Vector2(Mathf.Cos(angle * (Mathf.PI / 180f)), Mathf.Sin(angle * (Mathf.PI / 180f))) * SharedInfo.settings.BulletShotPower.Get() * (power / 100f));
		yield return new WaitForSeconds(0.1f);
		fireworksPart = Object.Instantiate(this.fireworksPart);
		fireworksPart._tankDamage = TankDamage / 3;
		int[] array2 = new int[10];
		for (int j = 10; j < 20; j++)
		{
			array2[j - 10] = Damages[j];
		}
		fireworksPart.damages = array2;
		fireworksPart.playerId = playerId;
		fireworksPart.transform.position = transform.position;
		fireworksPart._team = _team;
		// Yellow tint with alpha 0.1.
		fireworksPart.color = new Color(1f, 0.98039216f, 0.29411766f, 0.1f);
		power = 50f;
		angle = 75f;
		fireworksPart.GetComponent<Rigidbody2D>().AddForce(new Vector2(Mathf.Cos(angle * (Mathf.PI / 180f)), Mathf.Sin(angle * (Mathf.PI / 180f))) * SharedInfo.settings.BulletShotPower.Get() * (power / 100f));
		yield return new WaitForSeconds(0.1f);
		fireworksPart = Object.Instantiate(this.fireworksPart);
		fireworksPart._tankDamage = TankDamage / 3;
		int[] array3 = new int[10];
		for (int k = 20; k < 30; k++)
		{
			array3[k - 20] = Damages[k];
		}
		fireworksPart.damages = array3;
		fireworksPart.playerId = playerId;
		fireworksPart.color = new Color(0.16470589f, 1f, 0.21960784f);
		fireworksPart.transform.position = transform.position;
		fireworksPart._team = _team;
		// power is still 50 from the second fragment, so the third goes up and to the left at 110
		// degrees with half the shot power. The first went straight up at 65%.
		angle = 110f;
		fireworksPart.GetComponent<Rigidbody2D>().AddForce(new Vector2(Mathf.Cos(angle * (Mathf.PI / 180f)), Mathf.Sin(angle * (Mathf.PI / 180f))) * SharedInfo.settings.BulletShotPower.Get() * (power / 100f));
	}

	/// <summary>
	/// Two fragments, each with half of TankDamage and with Damages[0..9] or [10..19], are pushed
	/// at 70 and 100 degrees with 50% of BulletShotPower, so Damages needs 20 entries.
	/// </summary>
	private IEnumerator ShotFireworks2()
	{
		FireworksPart fireworksPart = Object.Instantiate(this.fireworksPart);
		fireworksPart.transform.position = transform.position;
		fireworksPart.playerId = playerId;
		fireworksPart._team = _team;
		fireworksPart.color = Color.red;
		float angle = 70f;
		float power = 50f;
		fireworksPart._tankDamage = TankDamage / 2;
		int[] array = new int[10];
		for (int i = 0; i < 10; i++)
		{
			array[i] = Damages[i];
		}
		fireworksPart.damages = array;
		fireworksPart.GetComponent<Rigidbody2D>().AddForce(new Vector2(Mathf.Cos(angle * (Mathf.PI / 180f)), Mathf.Sin(angle * (Mathf.PI / 180f))) * SharedInfo.settings.BulletShotPower.Get() * (power / 100f));
		yield return new WaitForSeconds(0.1f);
		fireworksPart = Object.Instantiate(this.fireworksPart);
		fireworksPart.playerId = playerId;
		fireworksPart.transform.position = transform.position;
		fireworksPart._team = _team;
		fireworksPart.color = new Color(1f, 0.98039216f, 0.29411766f, 0.1f);
		power = 50f;
		angle = 100f;
		fireworksPart._tankDamage = TankDamage / 2;
		int[] array2 = new int[10];
		for (int j = 10; j < 20; j++)
		{
			array2[j - 10] = Damages[j];
		}
		fireworksPart.damages = array2;
		fireworksPart.GetComponent<Rigidbody2D>().AddForce(new Vector2(Mathf.Cos(angle * (Mathf.PI / 180f)), Mathf.Sin(angle * (Mathf.PI / 180f))) * SharedInfo.settings.BulletShotPower.Get() * (power / 100f));
	}
}
