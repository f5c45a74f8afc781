/*
 * Each time the object is enabled, hides every listed object, then a coroutine shows them one at a
 * time, 0.1 seconds apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CastTitle : MonoBehaviour
{
    public List<GameObject> casts;

    // Use this for initialization
    void OnEnable()
    {

        // Hiding all of them first lets every re-enable replay the sequence from the start.
        foreach (var t in casts)
        {
            t.active = false;
        }
        StartCoroutine(Play());
    }

    IEnumerator Play()
    {
         foreach (var t in casts)
        {
            t.active = true;
            yield return new WaitForSeconds(0.1f);
        }

        yield return null;
    }
    // Update is called once per frame
    void Update()
    {

    }
}
