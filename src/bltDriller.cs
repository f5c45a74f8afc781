/*
 * A drilling shell that faces its velocity in flight. On touching terrain, a player or a
 * tank-named collider, it freezes and runs a coroutine of four blasts stacked downward, then
 * destroys itself. Each blast spawns a CircleEfficient area and a particle, shakes the camera and
 * adds an expData entry that uses its radius as depth.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class bltDriller : Shellik
{
	private List<Object> createdParticles = new List<Object>();

	private float CollisionEnterStartTime;

	private static int nn;

	/// <summary>
	/// Index into Damages for the next blast, so the four blasts read Damages[0] to Damages[3].
	/// </summary>
	private int explodeCount;

	private void FixedUpdate()
	{
		Vector2 velocity = rg.velocity;
		float z = Mathf.Atan2(velocity.y, velocity.x) * 57.29578f;
		base.transform.rotation = Quaternion.Euler(0f, 0f, z);
	}

	public override void OnCollisionStay2D(Collision2D other)
	{
		// Triggers only when terrain contact has lasted over 0.1 seconds since a recorded terrain
		// entry.
		if (CollisionEnterStartTime > 0f && Time.time - CollisionEnterStartTime > 0.1 && other.collider.name.ToLower() == "terrain")
		{
			if (!explided)
			{
				explided = true;
				GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
				GetComponent<Rigidbody2D>().isKinematic = true;
				GetComponent<CircleCollider2D>().enabled = false;
				StartCoroutine(ShotDriller());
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
				StartCoroutine(ShotDriller());
			}
		}
	}

	private IEnumerator ShotDriller()
	{
		// Blasts go 0, 35, 55 and 65 below the impact with radii 35, 25, 15 and 10, 0.01 seconds
		// apart. Each smaller blast therefore reaches below the last: y-35, y-60, y-70, then y-75.
		explode2(new Vector2(transform.position.x, transform.position.y), 35);
		yield return new WaitForSeconds(0.01f);
		explode2(new Vector2(transform.position.x, transform.position.y - 35f), 25);
		yield return new WaitForSeconds(0.01f);
		explode2(new Vector2(transform.position.x, transform.position.y - 55f), 15);
		yield return new WaitForSeconds(0.01f);
		explode2(new Vector2(transform.position.x, transform.position.y - 65f), 10);
		Object.Destroy(base.gameObject);
	}

	protected void explode2(Vector2 pos, int rad)
	{
		Camera.main.GetComponent<CameraEffects>().Shake(0.5f, 2f);
		GameObject obj = Object.Instantiate(explosionPrefab, pos, Quaternion.identity);
		nn++;
		CircleEfficient component = obj.GetComponent<CircleEfficient>();
		component.team = (byte)_team;
		component.playerId = playerId;
		component.radius = rad;
		// Damage is Damages[explodeCount] plus a quarter of TankDamage, so TankDamage 40 adds 10
		// to each blast.
		component.damage = Damages[explodeCount] + TankDamage / 4;
		explodeCount++;
		component.Rebuild();
		component.CheckCollision();
		Object.Destroy(obj.transform.gameObject, 1.2f);
		obj.transform.name = "ex" + nn;
		createdParticles.Add(Object.Instantiate(explosionParticlePrefab, pos, Quaternion.identity));
		explosions.Add(new expData
		{
			pos = pos,
			radiusX = rad,
			radiusY = rad,
			minHeight = 25,
			depth = rad
		});
	}
}
