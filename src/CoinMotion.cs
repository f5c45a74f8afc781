using System.Collections;
using UnityEngine;

/// <summary>
/// Sends a number of coins flying from this object, one every eachDelay seconds after an optional
/// delay. Nothing is drawn here: the flight is state, isMoving while coins are in the air and
/// count the coins of the last flight.
/// </summary>
public class CoinMotion : MonoBehaviour
{
    public float eachDelay = 0.1f;

    public int count;
    public bool isMoving;

    public void Collect(int count)
    {
        Collect(0, count);
    }

    public void Collect(float delay, int count)
    {
        this.count = count;
        isMoving = true;
        StopAllCoroutines();
        StartCoroutine(Fly(delay + count * eachDelay));
    }

    IEnumerator Fly(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        isMoving = false;
    }
}
