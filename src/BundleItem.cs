/*
 * A reward tile that either counts a number up on its text or, given a tank id, reveals a tank
 * model. Init picks the mode and may start the Count coroutine. Each Click advances clickCount
 * through the tile's steps and schedules ShowTank or Hide with Invoke. Hide calls LastClick and
 * then destroys the tile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TapsellSDK;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

using UPersian.Utils;

public class BundleItem : MonoBehaviour
{
    private int _tankId;
    private int _tankLevel;
    private float _value;
    public Transform TankLocation;
    public TextMesh textMesh;
    public SetTextMeshSortLayer textMeshSortLayer;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public GameObject particle;
    public Sprite freeButtonSprite;

    public GameObject TankRandomObject;
    public List<GameObject> Tanks;
    public Action LastClick;
    private float myValue;
    /// <summary>
    /// A tankId of 0 means a plain value tile. Any other id shows TankRandomObject until ShowTank
    /// swaps in the model.
    /// </summary>
    public void Init(int value, int tankLevel, int tankId)
    {
        _tankId = tankId;
        _tankLevel = tankLevel;
        _value = value;
        myValue = 0;


        if (tankId != 0)
        {
            textMesh.gameObject.active = false;
            TankRandomObject.active = true;
        }
        else
        {
            if (_value > 0)
            {
                textMesh.gameObject.active = true;                
                StartCoroutine(Count());
            }
            else
            {
                textMesh.gameObject.active = false;
            }
        }


    }


    private int clickCount = 0;

    /// <summary>
    /// A value tile reacts to its first click only. A tank tile reveals on the first click and
    /// hides on the second. Later clicks only raise clickCount.
    /// </summary>
    public void Click()
    {
        if (clickCount == 0 && _tankId == 0)
        {
            animator.Play("BundleItemClick");
            if (particle != null)
            {
                particle.gameObject.active = true;
            }
            Invoke("Hide", 1);
        }
        else if (_tankId != 0 )
        {
            if (clickCount == 0)
            {
                animator.Play("BundleItemClick2");
                if (particle != null)
                {
                    particle.gameObject.active = true;
                }
                
                Invoke("ShowTank", 0.2f);
             
            }
            else if (clickCount == 1)
            {
                animator.Play("BundleItemHide");
                Invoke("Hide", 0.5f);
            }
        }
        clickCount++;
        
    }
    void ShowTank()
    {
        TankRandomObject.active = false;
        // Tank ids start at 1, so id 3 takes Tanks[2].
        var t = Instantiate(Tanks[_tankId-1], TankLocation);
        t.GetComponent<InMenuTankController>().level = _tankLevel ;
        t.GetComponent<Animator>().enabled = false;
        t.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        t.transform.localPosition = new Vector3(0.0f, -20f, 0.0f);
       
      
        // Raising every sprite by the same 1400 keeps the model's parts in their relative drawing
        // order on the new layer.
        foreach (var item in t.GetComponentsInChildren<SpriteRenderer>())
        {
            item.sortingOrder += 1400;
            item.sortingLayerName = "VictoryDefeatSortLayer";

        }


    }
    private void Hide()
    {
 
        if (LastClick!= null)
        {
            LastClick();
        }
        // LastClick runs first, and the object lingers 0.2 s before it goes.
        Destroy(this.gameObject,0.2f);
    }

    // Update is called once per frame
    void Update()
    {

    }

    float maxTime = 0.7f;
    float _time = 0;
    /// <summary>
    /// tt grows by deltaTime/maxTime, so the count rises from 0 to _value over about 0.7 s: with
    /// _value 500, at tt 0.5 it shows 250. The loop stops before tt reaches 1, so the final line
    /// writes the exact value.
    /// </summary>
    IEnumerator Count()
    {
        float tt = 0;
        while (tt < 1f)
        {
            _time += Time.deltaTime;
            myValue = tt*_value;
            textMesh.text = UPersianUtils.FixPersianText("" + (int)(myValue));
            yield return null;
            tt += Time.deltaTime / maxTime;
        }
        textMesh.text = UPersianUtils.FixPersianText("" + (int) _value);
    }

}
