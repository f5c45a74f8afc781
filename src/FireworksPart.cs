/*
 * Acts as a fireworks fragment: it turns to face its velocity each physics step, and one second
 * after Start it plays a sound, spawns a particle, fires a ring of ten Shellik bullets and
 * destroys itself. Shellik.BulletCount is raised in Start and lowered just before that destroy.
 */
using System.Collections;
using UnityEngine;

public class FireworksPart : MonoBehaviour
{
	public Shellik bulletPrefab;

	public int _team;

	public float _tankDamage;

	public AudioSource boomSound;

	public Color color;

	public GameObject particle;

	public string playerId;

	public Rigidbody2D rg;

	public int[] damages;

	private void Start()
	{
		StartCoroutine(shotParts());
		Shellik.BulletCount++;
	}

	private void FixedUpdate()
	{
		Vector2 velocity = rg.velocity;
		float z = Mathf.Atan2(velocity.y, velocity.x) * 57.29578f;
		base.transform.rotation = Quaternion.Euler(0f, 0f, z);
	}

	private IEnumerator shotParts()
	{
		yield return new WaitForSeconds(1f);
		int angle = 0;
		float power = 25f;
		AudioSource audioSource = Object.Instantiate(boomSound);
		audioSource.Play();
		Object.Destroy(audioSource.gameObject, 1f);
		Object.Instantiate(particle, transform.position, Quaternion.Euler(0f, 0f, 0f));
		for (int i = 0; i < 10; i++)
		{
			Shellik shellik = Object.Instantiate(bulletPrefab, transform.position, Quaternion.Euler(0f, 0f, 0f));
			// Ring angles are 0, 36, ..., 324 degrees at 25% of BulletShotPower. damages needs ten
			// entries, and each is raised by _tankDamage / 10 truncated, so 45 adds 4.
			shellik.Shot(new Vector2(Mathf.Cos(angle * (Mathf.PI / 180f)), Mathf.Sin(angle * (Mathf.PI / 180f))) * SharedInfo.settings.BulletShotPower.Get() * (power / 100f), _team, damages[i] + (int)(_tankDamage / 10f), false, color, playerId);
			angle += 36;
		}
		Shellik.BulletCount--;
		Object.Destroy(base.gameObject);
	}
}
