/*
 * Shows or hides a status indicator: Show activates the object and plays its particle if set, Hide
 * deactivates it, and enable tracks which.
 */
using UnityEngine;

public class TankLock : MonoBehaviour
{
    public bool enable = false;
    public ParticleSystem particle;

    public void Show ()
    {
        this.gameObject.active = true;
        if (this.particle != null)
        {
            particle.Play();
        }
        enable = true;
    }

    public void Hide ()
    {
        this.gameObject.active = false;
        enable = false;
    }
}
