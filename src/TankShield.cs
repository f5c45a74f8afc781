using UnityEngine;

/// <summary>
/// Component with no behaviour of its own. TankController holds a reference to it.
/// </summary>
public class TankShield : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
