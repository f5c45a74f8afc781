/*
 * A shell that stops on touching terrain, a player or a tank-named collider, turns kinematic and
 * runs a coroutine of ten staggered blasts around its landing point before destroying itself. Each
 * blast shakes the camera and spawns a CircleEfficient damage area and a particle. It also queues
 * an expData entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class bltAreaStrike : Shellik
{
	public List<GameObject> distroyableObjects;

	public GameObject partParticle;

	private List<Object> createdParticles = new List<Object>();

	/// <summary>
	/// Time of the latest terrain entry; zero means none has been recorded, which keeps
	/// OnCollisionStay2D from firing.
	/// </summary>
	private float CollisionEnterStartTime;

	/// <summary>
	/// Static, so the "ex" name numbering continues across every instance of this class.
	/// </summary>
	private static int nn;

	/// <summary>
	/// Index into Damages for the next blast, so ten blasts read Damages[0] to Damages[9].
	/// </summary>
	private int explodeCount;

	public override void Start()
	{
		base.Start();
		rg.angularVelocity = 1000f;
	}

	public override void OnCollisionStay2D(Collision2D other)
	{
		// Fires only after terrain contact has lasted over 0.1 seconds since a recorded terrain
		// entry and no sequence has started.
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
				// The body is frozen and the collider disabled before the coroutine starts, so the
				// shell stays at the point that every blast offset is measured from.
				GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
				GetComponent<Rigidbody2D>().isKinematic = true;
				GetComponent<CircleCollider2D>().enabled = false;
				StartCoroutine(ShotSinkhole());
			}
		}
	}

	private IEnumerator ShotSinkhole()
	{
		foreach (GameObject distroyableObject in distroyableObjects)
		{
			Object.Destroy(distroyableObject);
		}
		rg.angularVelocity = 0f;
		partParticle.active = true;
		float x = 0f;
		float y = 0f;
		// Offsets accumulate, so the ten blasts sit at (0,0), (-60,30), (20,10), (60,30),
		// (-30,-10), (10,-10), (-15,15), (-40,-10), (-50,0) and (10,25) from the shell. They
		// alternate white and red, 0.2 seconds apart.
		explode2(new Vector2(transform.position.x, transform.position.y), Color.white);
		yield return new WaitForSeconds(0.2f);
		x -= 60f;
		y += 30f;
		explode2(new Vector2(transform.position.x + x, transform.position.y + y), Color.red);
		yield return new WaitForSeconds(0.2f);
		x += 80f;
		y -= 20f;
		explode2(new Vector2(transform.position.x + x, transform.position.y + y), Color.white);
		yield return new WaitForSeconds(0.2f);
		x += 40f;
		y += 20f;
		explode2(new Vector2(transform.position.x + x, transform.position.y + y), Color.red);
		yield return new WaitForSeconds(0.2f);
		x -= 90f;
		y -= 40f;
		explode2(new Vector2(transform.position.x + x, transform.position.y + y), Color.white);
		yield return new WaitForSeconds(0.2f);
		x += 40f;
		y += 0f;
		explode2(new Vector2(transform.position.x + x, transform.position.y + y), Color.red);
		yield return new WaitForSeconds(0.2f);
		x -= 25f;
		y += 25f;
		explode2(new Vector2(transform.position.x + x, transform.position.y + y), Color.white);
		yield return new WaitForSeconds(0.2f);
		x -= 25f;
		y -= 25f;
		explode2(new Vector2(transform.position.x + x, transform.position.y + y), Color.red);
		yield return new WaitForSeconds(0.2f);
		x -= 10f;
		y += 10f;
		explode2(new Vector2(transform.position.x + x, transform.position.y + y), Color.white);
		yield return new WaitForSeconds(0.2f);
		x += 60f;
		y += 25f;
		explode2(new Vector2(transform.position.x + x, transform.position.y + y), Color.red);
		yield return new WaitForSeconds(0.2f);
		// Runs after the last 0.2 second wait, about two seconds after impact.
		Object.Destroy(base.gameObject);
	}

	protected void explode2(Vector2 pos, Color color)
	{
		Camera.main.GetComponent<CameraEffects>().Shake(0.5f, 2f);
		GameObject obj = Object.Instantiate(explosionPrefab, pos, Quaternion.identity);
		nn++;
		CircleEfficient component = obj.GetComponent<CircleEfficient>();
		component.team = (byte)_team;
		component.playerId = playerId;
		component.color = color;
		component.radius = radius;
		component.damage = Damages[explodeCount] + TankDamage / 10;
		explodeCount++;
		// Damage is Damages[explodeCount] plus a tenth of TankDamage. Team, color, radius and
		// damage are all set before Rebuild and CheckCollision run.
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
