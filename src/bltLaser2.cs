/*
 * A beam weapon drawn as a two-point LineRenderer running 2000 units from the shell along the
 * given angle. Shot sets up the line and ownership, turns on myCollider after 0.88 s and destroys
 * the object after 1.7 s. Update counts down 1.2 s, and if nothing was hit by then it adds rage
 * for a miss. Each frame it also reapplies sorting, width and color to the line. Player or tank
 * hits set damaged and explided, and the trigger path also calls explode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class bltLaser2 : Shellik {

    private LineRenderer lr = null;
    /// <summary>
    /// Countdown to the miss check. Shot sets it to 1.2 s.
    /// </summary>
    private float tim = 10f;
    private bool damaged = false;
    public int sortOrder;
    public string sortLayer;
    public float width;
    public Color color;
    public Collider2D myCollider = null;

    public void Shot(float angle, int team, float _damage, string _playerId)
    {
        transform.rotation = Quaternion.Euler(0, 0, angle);
        lr = GetComponent<LineRenderer>();
        lr.sortingOrder = sortOrder;
        lr.sortingLayerName = sortLayer;

        Vector3[] positions = new Vector3[2];
        positions[0] = transform.position;
        int l = 2000;
        // The end point lies 2000 units along the angle with z forced to 0. For example, angle 0
        // gives (x + 2000, y, 0).
        positions[1] = new Vector3(transform.position.x + Mathf.Cos(angle * Mathf.PI / 180) * l, transform.position.y + Mathf.Sin(angle * Mathf.PI / 180) * l, 0);

        lr.SetPositions(positions);
        Shellik.BulletCount++;

        this._team = team;
        this.Damage = (int)_damage;
        this.playerId = _playerId;
        Destroy(gameObject, 1.7f);
        // This gives the order: collider on at 0.88 s, miss check at 1.2 s, object gone at 1.7 s.
        this.tim = 1.2f;
        Invoke("EnableCollider", 0.88f);
    }
    private void EnableCollider()
    {
        myCollider.enabled = true;
    }
    void Update()
    {
        tim -= Time.deltaTime;
        // A beam that has hit nothing by 1.2 s gives the shooter half the larger of two totals as
        // rage: Damage + TankDamage, or the sum of Damages[i] + TankDamage / Damages.Length.
        // Setting explided afterwards makes this run once.
        if (tim <= 0 && !damaged)
        {
            if (explided == false)
            {
                int d = Damage + (TankDamage);
                int d2 = 0;
                for (int i = 0; i < Damages.Length; i++)
                {
                    d2 += (Damages[i] + TankDamage / Damages.Length);
                }

                if (newRageValue.ContainsKey(playerId))
                {
                    if (d > d2)
                    {
                        newRageValue[playerId] += (d / 2);
                    }
                    else
                    {
                        newRageValue[playerId] += (d2 / 2);
                    }
                }
                Debug.Log("ADD 1");
            }

            this.explided = true;
        }
        lr = GetComponent<LineRenderer>();
        lr.sortingOrder = sortOrder;
        lr.sortingLayerName = sortLayer;
        lr.widthMultiplier = width;
        lr.endColor = lr.startColor = color;
    }

    public override void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))
        {
            this.damaged = true;
            float time = Time.time;
            explided = true;
            Invoke("removeParticles", 1f);
            GetComponent<Rigidbody2D>().velocity = new Vector2(0.0f, 0.0f);
            GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<CircleCollider2D>().enabled = false;
        }
    }
    /// <summary>
    /// Unlike OnCollisionEnter2D, this path also runs explode at the hit object's position.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name.ToLower() == "player" || other.name.ToLower().Contains("tank"))
        {
            this.damaged = true;
            float time = Time.time;
            explided = true;
            explode(other.transform.position);
            Invoke("removeParticles", 1f);
        }
    }

}
