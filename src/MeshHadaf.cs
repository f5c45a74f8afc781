using UnityEngine;

/// <summary>
/// The aim indicator's arrow: its length follows the shot power (full length at MaxTankPower).
/// </summary>
public class MeshHadaf : MonoBehaviour
{
    float power;

    public float Power
    {
        get { return power; }
        set
        {
            power = value;
            transform.localScale = new Vector3(power / SharedInfo.settings.MaxTankPower, transform.localScale.y, transform.localScale.z);
        }
    }
}
