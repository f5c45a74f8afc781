using UnityEngine;

/// <summary>
/// The air strike's plane. It crosses the map at height, dropping one bomb per damage entry on
/// the target x (spacing apart, centred on it), and is gone past the map's far edge. It holds
/// BulletCount up until then; each bomb does its damage plus an equal share of TankDamage.
/// </summary>
public class AirPlane : MonoBehaviour
{
    public Shellik bombPrefab;
    public float speed = 600f;
    public float height = 700f;
    public float spacing = 30f;

    public int TankDamage;
    public string playerId = "";
    public float target;
    public int team;
    public int[] Damages = new int[0];

    int dropped;

    void Start()
    {
        Shellik.BulletCount++;
        transform.position = new Vector3(-100, height, transform.position.z);
    }

    void Update()
    {
        transform.position += new Vector3(speed * Time.deltaTime, 0, 0);
        while (dropped < Damages.Length && transform.position.x >= target + (dropped - (Damages.Length - 1) / 2f) * spacing)
        {
            Shellik bomb = Instantiate(bombPrefab, transform.position, Quaternion.identity);
            bomb.Shot(Vector2.zero, team, Damages[dropped] + TankDamage / Damages.Length, playerId);
            dropped++;
        }
        if (transform.position.x > TerrainManager.mapWidth + 100)
        {
            Shellik.BulletCount--;
            Destroy(gameObject);
        }
    }
}
