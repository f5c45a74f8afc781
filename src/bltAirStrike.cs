/*
 * A shell that, once its speed falls under 2, spawns an active copy of Monavvar for three seconds.
 * It also spawns an AirPlane aimed at its x position, carrying its team, player, damages and tank
 * damage, then freezes and is destroyed after 0.3 seconds. The exploded flag limits this to one
 * spawn while Update keeps running.
 */
using UnityEngine;

public class bltAirStrike : Shellik
{
	public AirPlane airPlane;

	public GameObject Monavvar;

	private bool exploded;

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		if (!exploded && rg.velocity.magnitude < 2f)
		{
			GameObject monavvar = Object.Instantiate(Monavvar);
			monavvar.gameObject.active = true;
			monavvar.transform.parent = null;
			monavvar.transform.position = base.transform.position;
			Object.Destroy(monavvar, 3f);
			AirPlane airPlane = Object.Instantiate(this.airPlane);
			airPlane.TankDamage = TankDamage;
			airPlane.playerId = playerId;
			airPlane.target = base.transform.position.x;
			airPlane.team = _team;
			airPlane.Damages = Damages;
			exploded = true;
			Invoke("removeParticles", 1f);
			GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
			GetComponent<Rigidbody2D>().isKinematic = true;
			GetComponent<CircleCollider2D>().enabled = false;
			Object.Destroy(base.gameObject, 0.3f);
		}
	}

	/// <summary>
	/// These empty overrides keep the base collision responses from running for this shell.
	/// </summary>
	public override void OnCollisionEnter2D(Collision2D other)
	{
	}

	public override void OnCollisionStay2D(Collision2D other)
	{
	}
}
