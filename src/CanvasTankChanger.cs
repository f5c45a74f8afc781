using UnityEngine;

/// <summary>
/// Shows one tank out of the canvas tanks it holds, the canvas form of TankChanger: the one with
/// TankId, at the model stage of level (two tank levels to a stage, as NewTankButton does).
/// </summary>
public class CanvasTankChanger : MonoBehaviour
{
    public int TankId;
    public int level;
    public CanvasTankController[] tanks;

    void Update()
    {
        foreach (CanvasTankController tank in tanks)
        {
            tank.gameObject.SetActive(tank.TankId == TankId);
            tank.level = (level + 1) / 2;
        }
    }
}
