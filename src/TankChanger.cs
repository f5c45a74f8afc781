/*
 * Shows one menu tank by cloning the AllTanks prefab whose TankId matches this component's TankId
 * as a child of its transform, and keeps it drawn at level. Update polls TankId and level against
 * the values it last handled. A new id sends the old clone out, animated or at once, and brings a
 * new one in; then the clamped level is passed to ReDraw. A click invokes OnClick only while
 * TankId is above zero, and the lock methods play named states on LockObjectAnimator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
public class TankChanger : MonoBehaviour, IPointerClickHandler
{
    public int TankId;
    public int level;
    public List<InMenuTankController> AllTanks;
    public bool PlayAnimation=false;
    GameObject lastTank;
    public Animator LockObjectAnimator;
    public bool AnimateToRight=false;
    public bool DarkDraw=false;
    public bool PlayTankAudio=false;
    /// <summary>
    /// Both start at -1 so the first Update always builds a tank. lastLevel is only ever reset to
    /// -1, so once level is clamped to 1..15 the outer check stays true and ReDraw runs on every
    /// frame.
    /// </summary>
    int lastLevel = -1;
    int lastId = -1;
    public Action OnClick;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (TankId > 0)
        {
            if (OnClick != null)
            {
                OnClick.Invoke();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(TankId!=lastId || level!=lastLevel)
        {
            if (TankId != lastId)
            {
                if (lastTank != null)
                {
                    if(PlayAnimation && lastTank.GetComponent<Animator>()!=null)
                    {
                        if (AnimateToRight)
                        {
                            lastTank.GetComponent<Animator>().Play("InMenuTankOutToRight");
                        }
                        else
                        {
                            lastTank.GetComponent<Animator>().Play("InMenuTankOut");
                        }
                        // The half-second delay leaves the out animation time to play before the
                        // old clone is removed.
                        Destroy(lastTank.gameObject, 0.5f);
                    }
                    else
                    {
                        Destroy(lastTank.gameObject);
                    }
                }
                // Linear search by TankId; the first match wins, and with no match no new clone is
                // made.
                int found = -1;
                for(int i = 0; i < AllTanks.Count; i++)
                {
                    if (AllTanks[i].TankId == TankId)
                    {
                        found = i;
                        break;
                    }
                }
                if (found >= 0)
                {
                    // Parented to this transform, then reset to local origin and unit scale so the
                    // prefab's own placement doesn't carry over.
                    lastTank = Instantiate(AllTanks[found].gameObject, transform);
                    if (PlayTankAudio)
                    {
                        lastTank.GetComponent<InMenuTankController>().PlaySound();
                    }
                    lastTank.GetComponent<InMenuTankController>().level = level;
                    lastTank.transform.localPosition = new Vector3(0, 0, 0);
                    lastTank.transform.localScale = new Vector3(1, 1,1);
                    if (DarkDraw)
                    {
                        lastTank.GetComponent<InMenuTankController>().Dark();
                    }

                    if (PlayAnimation && lastTank.GetComponent<Animator>()!=null)
                    {
                        if (AnimateToRight)
                        {
                            lastTank.GetComponent<Animator>().Play("InMenuTankInToRight");
                        }
                        else
                        {
                            lastTank.GetComponent<Animator>().Play("InMenuTankIn");
                        }
                    }
                    else
                    {
                        // Without the in animation, the Animator (if the tank has one) is disabled
                        // so nothing moves the tank away from the origin set above.
                        if (lastTank.GetComponent<Animator>() != null)
                        {
                            lastTank.GetComponent<Animator>().enabled = false;
                        }
                        lastTank.transform.localPosition = Vector3.zero;
                    }

                }
                lastId = TankId;
                lastLevel = -1;
            }
            // Level is kept in 1..15 before redrawing: for example 0 becomes 1 and 20 becomes 15.
            if (level < 1)
            {
                level = 1;
            }
            if (level > 15)
            {
                level = 15;

            }
            if (lastTank != null)
            {
                lastTank.GetComponent<InMenuTankController>().ReDraw(level);
            }
            
        }
    }

    /// <summary>
    /// Each of these plays a named state on LockObjectAnimator, which must be assigned.
    /// </summary>
    public void ShowLock()
    {
        LockObjectAnimator.Play("Lock_Show");
    }
    public void HideLock()
    {
        LockObjectAnimator.Play("Lock_Hide");
    }
    public void Unlock()
    {
        LockObjectAnimator.Play("Lock_Unlock");
    }
 }
