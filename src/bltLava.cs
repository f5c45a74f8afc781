/*
 * A shell that stops on hitting terrain or a tank, disables its collider and launches three
 * bltLavaPart pieces 0.1 seconds apart, then destroys itself. Each piece takes four consecutive
 * entries of Damages (0 to 3, 4 to 7, 8 to 11), so Damages needs at least 12 entries. The pieces
 * also copy the shooter id, the team and TankDamage. They fly at 90, 80 and 105 degrees with 25,
 * 35 and 20 percent of BulletShotPower.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class bltLava : Shellik
{
    public bltLavaPart lavaPart;

    public override void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.name.ToLower() == "terrain")
        {
            CollisionEnterStartTime = Time.time;
        }
        if (other.collider.name.ToLower() == "terrain" || other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))
        {
            // The guard makes sure a second contact cannot start another round of lava.
            if (explided) return;
            explided = true;
            Invoke("removeParticles", 1f);
            this.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            this.GetComponent<Rigidbody2D>().isKinematic = true;
            this.GetComponent<CircleCollider2D>().enabled = false;

            // The coroutine runs on this object, which is why Destroy is only called at its end.
            StartCoroutine(ShootLava());
        }
    }

    IEnumerator ShootLava()
    {
        var lava = Instantiate(lavaPart);
        lava.transform.position = transform.position;

        // Each piece gets its own new array, so the pieces never share or alter Damages.
        int[] dmgs = new int[4];
        for (int i = 0; i < 4; i++)
        {
            dmgs[i] = Damages[i];
        }

        lava.Damages = dmgs;
        lava.playerId = playerId;
        lava._team = _team;
        lava.TankDamage = TankDamage;
        var angle = 90f;
        var force = 25;
        // At 90 degrees the direction is (0, 1), so with power P the piece is pushed straight up
        // by 0.25P.
        lava.GetComponent<Rigidbody2D>().AddForce(new Vector2(Mathf.Cos(angle * Mathf.PI / 180), Mathf.Sin(angle * Mathf.PI / 180)) * SharedInfo.settings.BulletShotPower.Get() * (force / 100f));

        yield return new WaitForSeconds(.1f);

        lava = Instantiate(lavaPart);
        lava.transform.position = transform.position;

        dmgs = new int[4];
        for (int i = 0; i < 4; i++)
            dmgs[i] = Damages[4 + i];
        lava.Damages = dmgs;
        lava.playerId = playerId;
        lava._team = _team;
        lava.TankDamage = TankDamage;
        // An angle of 80 tilts the second, strongest piece slightly to the right.
        angle = 80;
        force = 35;
        lava.GetComponent<Rigidbody2D>().AddForce(new Vector2(Mathf.Cos(angle * Mathf.PI / 180), Mathf.Sin(angle * Mathf.PI / 180)) * SharedInfo.settings.BulletShotPower.Get() * (force / 100f));

        yield return new WaitForSeconds(.1f);

        lava = Instantiate(lavaPart);
        lava.transform.position = transform.position;

        dmgs = new int[4];
        for (int i = 0; i < 4; i++)
            dmgs[i] = Damages[8 + i];
        lava.Damages = dmgs;
        lava.playerId = playerId;
        lava._team = _team;
        lava.TankDamage = TankDamage;
        // An angle of 105 tilts the third, weakest piece slightly to the left.
        angle = 105;
        force = 20;
        lava.GetComponent<Rigidbody2D>().AddForce(new Vector2(Mathf.Cos(angle * Mathf.PI / 180), Mathf.Sin(angle * Mathf.PI / 180)) * SharedInfo.settings.BulletShotPower.Get() * (force / 100f));

        yield return new WaitForSeconds(.1f);

        // The shell is destroyed 0.3 seconds after the last piece, about 0.5 seconds after impact
        // in all.
        Destroy(this.gameObject, 0.3f);
    }
}
