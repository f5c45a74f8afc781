/*
 * Sinks straight down at speed units per second without physics, and after dropping more than
 * height from its spawn point bursts into five bullets and destroys itself; it is counted in
 * Shellik.BulletCount from Start until that burst.
 */
using UnityEngine;

public class PalmPart : MonoBehaviour
{
    public int[] Damages;
    public Shellik BulletPrefab;
    Vector3 pos;
    bool exploded;
    public int _team;
    public float _tankDamage;
    public string playerId;
    public float speed = 10f;
    public float height = 100f;

    void Start()
    {
        pos = transform.position;
        Shellik.BulletCount++;
    }

    void Update()
    {
        if (exploded)
            return;
        float newY = transform.position.y - Time.deltaTime * speed;
        if (Mathf.Abs(pos.y - newY) > height)
        {
            exploded = true;
            explode();
            if (SFXManager.instance != null)
            {
                SFXManager.instance.Play("ClusterExplosion", SFXType.GamePlay);
            }
        }
        transform.position = new Vector3(transform.position.x, newY, transform.position.z);
    }

    void explode()
    {
        // Fan of five shots at -180, -135, -90, -45 and 0 degrees; the divisors give the sideways
        // shots full force and the straight-down one half.
        int dg = -180;
        float force = 25f;
        Color color = Color.magenta;
        float[] forceDivisors = { 1f, 1.5f, 2f, 1.5f, 1f };
        for (int i = 0; i < forceDivisors.Length; i++)
        {
            Vector3 startPos = new Vector3(transform.position.x, pos.y + height, 0f);
            Shellik sh = Instantiate(BulletPrefab, startPos, Quaternion.Euler(0f, 0f, 0f));
            // Needs at least five Damages; each adds (int)(_tankDamage/5), so 50 adds 10.
            sh.Shot(new Vector2(Mathf.Cos(dg * Mathf.PI / 180f), Mathf.Sin(dg * Mathf.PI / 180f)) * SharedInfo.settings.BulletShotPower.Get() * (force / 100f / forceDivisors[i]), _team, Damages[i] + (int)(_tankDamage / 5f), false, color, playerId);
            dg += 45;
        }
        Shellik.BulletCount--;
        Destroy(gameObject);
    }
}
