using UnityEngine;

public class AccelerometerTransform : MonoBehaviour
{
    public float xMultiply = 10f;
    public float yMultiply = 10f;
    private Vector3 firstPosition;
    
    // Use this for initialization
    void Awake()
    {
        // Offsets are applied to this start point, not accumulated, so position never drifts with
        // repeated tilt.
        firstPosition = this.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        this.transform.position =   firstPosition + new Vector3
            (Input.acceleration.x * xMultiply, Input.acceleration.y * yMultiply, 0);
    }
}
