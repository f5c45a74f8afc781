/*
 * Shot records which way the launch force points horizontally, and every frame Update pushes the
 * body the opposite way, so its sideways motion slows and then reverses.
 */
using UnityEngine;

public class BltBoomerang : Shellik
{
    public float boomerangForce = 10;

    float direction = 0;

    public void Shot(Vector2 Force, int team, float _damage, string _playerId)
    {
        if (Force.x >= 0)
            direction = 1;
        else if (Force.x < 0)
            direction = -1;
        base.Shot(Force, team, _damage, _playerId);
    }

    private void Update()
    {
        // The push scales with frame time, so with boomerangForce 10 and direction 1 a 0.02 second
        // frame adds 0.2 leftward.
        rg.AddForce(new Vector2(boomerangForce * Time.deltaTime * -direction, 0), ForceMode2D.Force);
        base.Update();
    }
}
