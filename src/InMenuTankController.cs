/*
 * Drives a menu preview of a tank, and it runs in the editor too. Every frame, Update clamps level
 * to 1..15 and passes the halved level to each part, which then shows or hides itself. The lock
 * overlay is created on first use and then only toggled. The audio source is stopped on Awake and
 * plays only through PlaySound.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class InMenuTankController : MonoBehaviour
{
    public int TankId;
    public List<InMenuTankPartController> parts;

    public int level;


    public GameObject LockObject;
    private GameObject _lock;

    private AudioSource audio;

    private void Awake()
    {
        audio = GetComponent<AudioSource>();
        if (audio != null)
        {
            audio.Stop();
        }
    }

    void Update()
    {
        if (level < 1)
        {
            level = 1;
        }

        if (level > 15)
        {
            level = 15;
        }

        foreach (var item in parts)
        {
            if (item != null)
            {
                // The level range 1..15 maps to part levels 1..8. For example, level 4 gives
                // (4+1)/2 = 2 and level 15 gives 8.
                item.ReDraw((level + 1) / 2);
            }
        }
    }

    /// <summary>
    /// Only stores the value. The next Update clamps it and pushes it to the parts.
    /// </summary>
    public void ReDraw(int newLevel)
    {
        level = newLevel;
    }

    public void ShowLock()
    {
        if (_lock != null)
        {
            _lock.active = true;
        }
        else
        {
            // The overlay is instantiated on the first call only, with no parent. Later calls
            // reactivate that same instance.
            _lock = Instantiate(LockObject);
        }
    }

    public void Unlock()
    {
        if (_lock != null)
        {
            _lock.active = false;
        }
    }

    public void Dark()
    {
        // Passing true includes inactive children, so parts that are hidden now are also greyed.
        SpriteRenderer[] allRenderers = GetComponentsInChildren<SpriteRenderer>(true);

        foreach (SpriteRenderer sr in allRenderers)
        {
            try
            {
                sr.color = new Color(0.5f, 0.5f, 0.5f);
            }
            catch
            {
                Debug.LogError("Dark error!");
            }
        }
    }

    internal void PlaySound()
    {
        if (audio != null)
        {
            audio.Play();
        }
    }
}
