/*
 * An arrow shell that turns to face its velocity. On touching terrain, a player or a tank-named
 * collider, it freezes, fires one radius-35 blast at its position and destroys itself. The blast
 * spawns a CircleEfficient area carrying the inherited Damage and a particle. It also adds an
 * expData entry whose depth equals the radius.
 */
using System.Collections.Generic;
using UnityEngine;

public class bltArrow : Shellik
{
	private List<Object> createdParticles = new List<Object>();

	private float CollisionEnterStartTime;

	private static int nn;

	private void FixedUpdate()
	{
		Vector2 velocity = rg.velocity;
		// 57.29578 converts radians to degrees, so a velocity of (3, 3) gives 45 and the arrow
		// points up and to the right.
		float z = Mathf.Atan2(velocity.y, velocity.x) * 57.29578f;
		base.transform.rotation = Quaternion.Euler(0f, 0f, z);
	}

	public override void OnCollisionStay2D(Collision2D other)
	{
		// Fires only after terrain contact has lasted over 0.1 seconds from a recorded terrain
		// entry.
		if (CollisionEnterStartTime > 0f && Time.time - CollisionEnterStartTime > 0.1 && other.collider.name.ToLower() == "terrain")
		{
			if (!explided)
			{
				explided = true;
				GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
				GetComponent<Rigidbody2D>().isKinematic = true;
				GetComponent<CircleCollider2D>().enabled = false;
				ShotDriller();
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
				ShotDriller();
			}
		}
	}

	private void ShotDriller()
	{
		explode2(new Vector2(base.transform.position.x, base.transform.position.y), 35);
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
		component.damage = Damage;
		// Team, player, radius and damage are assigned before Rebuild and CheckCollision are
		// called.
		component.Rebuild();
		component.CheckCollision();
		Object.Destroy(obj.transform.gameObject, 1.2f);
		// nn is static, so names run ex1, ex2 and onward across all arrows.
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
