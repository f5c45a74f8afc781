/*
 * Turns a press and release on this object into a left swipe, a right swipe or a click by
 * comparing horizontal pointer positions. Unity calls OnMouseDown, which records the start x, and
 * OnMouseUp, which compares the end x. In the editor the mouse position is read, elsewhere the
 * first touch. No action fires while DialogManager reports an open dialog.
 */
using UnityEngine;
using System;

public class bgTouchController : MonoBehaviour
{
    bool isMobile = true;
    public Action SlideLeft;
    public Action SlideRight;
    public Action Click;



    void Start()
    {
        if (Application.isEditor)
        {
            isMobile = false;
        }

    }

    // Update is called once per frame
    void Update()
    {

    }
    private float pointerTreshold = 100;
    int clickTrechold = 5;

    private float pointerStartX;

    public void OnMouseDown()
    {
        Vector2 tapPos = Vector2.zero;
        if (isMobile)
        {
            if (Input.touchCount > 0)
            {
                tapPos = Input.touches[0].position;
            }

        }
        else
        {
            tapPos = Input.mousePosition;
        }
        pointerStartX = tapPos.x;
    }
    public void OnMouseUp()
    {
        // With no touch reported, the end x stays 0.
        Vector2 tapPos = Vector2.zero;
        if (isMobile)
        {
            if (Input.touchCount > 0)
            {
                tapPos = Input.touches[0].position;
            }

        }
        else
        {
            tapPos = Input.mousePosition;
        }


        // Travel over 100 pixels fires a slide, travel of 5 or less a click, and anything between
        // nothing: from 500 to 350 is SlideLeft, to 497 a click, to 430 nothing.
        if (pointerStartX - tapPos.x > pointerTreshold)
        {
            if (DialogManager.instance.HasDialog() == false)
            {
                if (SlideLeft != null)
                {
                    SlideLeft.Invoke();
                }
            }
        }
        else
        if (pointerStartX - tapPos.x < -pointerTreshold)
        {
            if (DialogManager.instance.HasDialog() == false)
            {
                if (SlideRight != null)
                    SlideRight.Invoke();
            }
        }
        else
        {
            if (Mathf.Abs(pointerStartX - tapPos.x) <= clickTrechold)
            {
                if (DialogManager.instance.HasDialog() == false)
                {
                    if (Click != null)
                        Click.Invoke();

                }
            }
        }
    }

    void OnMouseDrag()
    {
    }
}
