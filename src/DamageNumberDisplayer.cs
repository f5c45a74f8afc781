using UnityEngine;

/// <summary>
/// A damage number over a tank: its TextMesh shows value, rises and is gone after lifeTime.
/// </summary>
public class DamageNumberDisplayer : MonoBehaviour
{
    public int value;
    public float riseSpeed = 40f;
    public float lifeTime = 1f;

    void Start()
    {
        GetComponent<TextMesh>().text = "-" + value;
        Destroy(gameObject, lifeTime);
    }

    void Update()
    {
        transform.position += new Vector3(0, riseSpeed * Time.deltaTime, 0);
    }
}
