/*
 * A piercing shell. It explodes once on each tank it passes through, keyed by lowercased ID in
 * collisions, and it does not stop or destroy itself here.
 */
using System.Collections.Generic;
using UnityEngine;

public class bltLaser : Shellik
{
    List<string> collisions = new List<string>();
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name.ToLower() == "player" || other.name.ToLower().Contains("tank"))
        {
            TankController player = other.gameObject.GetComponent<TankController>();
            if (player == null)
                return;

            // Find returns null when the ID is not yet recorded, and only then does the explosion
            // happen.
            var hasExploded = collisions.Find(x => x == player.ID.ToLower().Trim());
            if (hasExploded != null)
            {
                return;
            }

            collisions.Add(player.ID.ToLower());
            explided = true;
            explode(transform.position);
        }
    }
}
