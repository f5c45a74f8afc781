/*
 * A shell that flies straight along the launch direction at a pulsing speed and weaves sideways in
 * a sine wave. Its position is set directly, not through physics forces. Shot stores the axis, the
 * phase and the facing, then calls the four-argument Shot with zero force, so the body gets no
 * push. Update moves a hidden base point pos along the axis and places the transform at an offset
 * from it. The shell explodes only on a tank whose TankController ID differs from the shooter's.
 */
using UnityEngine;

public class bltGhost : Shellik
{
    public float MoveSpeed = 5f;
    public float frequency = 20f;
    public float magnitude = 0.5f;
    public float speedMagnitide = 1f;

    Vector3 axis;
    Vector3 pos;
    float _phase;
    public float speedFrequency;

    float ti;

    public void Shot(Vector2 Force, int team, float phase, float speedTelorance, float _damage, string _playerId)
    {
        // speedTelorance is added to MoveSpeed itself, so each call to Shot shifts the base speed
        // again.
        MoveSpeed += speedTelorance;

        // The phase is given in degrees. For example, 90 becomes PI/2, so the wave starts at its
        // peak.
        _phase = phase * Mathf.PI / 180f;
        pos = transform.position;
        if (Force.x >= 0)
            startDirection = 1;
        else if (Force.x < 0)
            startDirection = -1;
        // A leftward shot is rotated by about 180 degrees. Negating the local y scale keeps the
        // sprite from appearing upside down.
        if (startDirection < 0)
            this.transform.localScale = new Vector3(this.transform.localScale.x, -this.transform.localScale.y, transform.localScale.z);

        axis = Force.normalized;
        float angle = Mathf.Atan2(axis.y, axis.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(0f, 0f, angle);

        Shot(Vector2.zero, team, _damage, _playerId);
    }

    private void Update()
    {
        if (!explided)
        {
            ti += Time.deltaTime;
            // With MoveSpeed 5 and speedMagnitide 1, the speed swings between 4 and 6 at
            // speedFrequency.
            float speed = MoveSpeed + Mathf.Sin(ti * speedFrequency) * speedMagnitide;
            pos += axis * Time.deltaTime * speed;
            // pos holds the path without the offset, so the sideways offset never builds up.
            // transform.up lies perpendicular to the axis because of the rotation set in Shot.
            transform.position = pos + (transform.up * Mathf.Sin(_phase + (ti * frequency)) * magnitude);
        }

        base.Update();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name.ToLower() == "player" || other.name.ToLower().Contains("tank"))
        {
            TankController player = other.gameObject.GetComponent<TankController>();
            if (player == null)
                return;

            // The shooter's own tank is skipped, so a shell that starts inside it does not hit it.
            if (player.ID == playerId)
                return;

            float lastCollisionEnteredTime = Time.time;
            if (explided) return;
            explided = true;
            explode(transform.position);
            Invoke("removeParticles", 1f);
            this.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            this.GetComponent<Rigidbody2D>().isKinematic = true;
            this.GetComponent<CircleCollider2D>().enabled = false;
            Destroy(this.gameObject, 0.3f);
        }
    }
}
