/*
 * A shell that, on touching terrain, a player or a tank-named collider, freezes and runs a
 * coroutine of fifteen blasts. The blasts spread sideways from the impact and close back in, then
 * the shell destroys itself. Each blast shakes the camera and spawns a CircleEfficient area and a
 * particle. It also adds an expData entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class bltSinkhole : Shellik
{
	private List<Object> createdParticles = new List<Object>();

	private float CollisionEnterStartTime;

	private static int nn;

	/// <summary>
	/// Index into Damages, advanced once per blast, so the fifteen blasts read Damages[0] to
	/// Damages[14].
	/// </summary>
	private int explodeCount;

	public override void OnCollisionStay2D(Collision2D other)
	{
		// Fires only after terrain contact has lasted over 0.1 seconds since a recorded terrain
		// entry.
		if (CollisionEnterStartTime > 0f && Time.time - CollisionEnterStartTime > 0.1 && other.collider.name.ToLower() == "terrain")
		{
			if (!explided)
			{
				explided = true;
				GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
				GetComponent<Rigidbody2D>().isKinematic = true;
				GetComponent<CircleCollider2D>().enabled = false;
				StartCoroutine(ShotSinkhole());
			}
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
			if (!explided)
			{
				explided = true;
				Invoke("removeParticles", 1f);
				GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
				GetComponent<Rigidbody2D>().isKinematic = true;
				GetComponent<CircleCollider2D>().enabled = false;
				StartCoroutine(ShotSinkhole());
			}
		}
	}

	private IEnumerator ShotSinkhole()
	{
		float offset = 0f;
		// The center and the pair at ±25 go off together, then pairs at ±50, ±75, ±100, ±75, ±50
		// and ±25 follow 0.1 seconds apart, all at the impact height.
		explode2(new Vector2(transform.position.x, transform.position.y));
		for (int i = 0; i < 4; i++)
		{
			offset += 25f;
			explode2(new Vector2(transform.position.x + offset, transform.position.y));
			explode2(new Vector2(transform.position.x - offset, transform.position.y));
			yield return new WaitForSeconds(0.1f);
		}
		for (int j = 0; j < 3; j++)
		{
			offset -= 25f;
			explode2(new Vector2(transform.position.x + offset, transform.position.y));
			explode2(new Vector2(transform.position.x - offset, transform.position.y));
			yield return new WaitForSeconds(0.1f);
		}
		Object.Destroy(base.gameObject);
	}

	protected void explode2(Vector2 pos)
	{
		Camera.main.GetComponent<CameraEffects>().Shake(0.5f, 2f);
		GameObject obj = Object.Instantiate(explosionPrefab, pos, Quaternion.identity);
		nn++;
		CircleEfficient component = obj.GetComponent<CircleEfficient>();
		component.team = (byte)_team;
		component.playerId = playerId;
		component.radius = radius;
		// Damage is Damages[explodeCount] plus a fifteenth of TankDamage, so TankDamage 30 adds 2
		// to each blast.
		component.damage = Damages[explodeCount] + TankDamage / 15;
		explodeCount++;
		component.Rebuild();
		component.CheckCollision();
		Object.Destroy(obj.transform.gameObject, 1.2f);
		obj.transform.name = "ex" + nn;
		createdParticles.Add(Object.Instantiate(explosionParticlePrefab, pos, Quaternion.identity));
		explosions.Add(new expData
		{
			pos = pos,
			radiusX = radius,
			radiusY = radius,
			minHeight = 25,
			depth = takhrib
		});
	}
}
