/*
 * Animates a fill bar and a counter toward Value within Min and Max. Update clamps Value and eases
 * a shown value toward it with Mathf.Lerp. Whenever the fill fraction or Max changes, it rewrites
 * Bar.fillAmount and the text through UPersianUtils.RtlFix. With differentBarAnimation set,
 * DifferentBarAnimation takes over: the fill itself eases toward the target fraction, while the
 * text still follows the eased value.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class StorageBarController : MonoBehaviour
{
    private float displayedValue = -1;
    /// <summary>
    /// oldMax and fa both start at -1, so the first Update always writes the bar and text.
    /// </summary>
    private float oldMax = -1;

    public int Max = 100;
    public int Value = 27;
    public int Min = 0;
    public bool Unlimited;
    public bool TextBlink;
    /// <summary>
    /// MinusMin shows the value and limit as offsets above Min rather than raw numbers.
    /// </summary>
    public bool MinusMin;


    [Range(0.001f, 1)]
	public float lerpTime = 0.1f;

    public bool checkLimit;
    public bool differentBarAnimation;

    public Image Bar;
    public Text text;

    string txt = "";
    float fa = -1;	// fill amount of the bar

    private Color defaultColor;

    Animator anim;

    private float vel;

    // Use this for initialization
    void Start()
    {
        // Looks for children named "Bar" and "Text" only when those fields are empty. The starting
        // text colour is saved for an assigned Text here, and for a found one below.
        if (text != null)
        {
            defaultColor = text.color;
        }
        foreach (Transform childTransform in transform.GetComponentsInChildren<Transform>())
        {
            if (Bar == null && childTransform.gameObject.name == "Bar")
            {

                Bar = childTransform.gameObject.GetComponent<Image>();
            }
            if (text == null && childTransform.gameObject.name == "Text")
            {
                text = childTransform.gameObject.GetComponent<Text>();
                defaultColor = text.color;
                try
                {
                    anim = text.gameObject.GetComponent<Animator>();
                }
                catch
                {

                }
            }
        }
    }

    public void SetValues(int value)
    {
        // Setting the shown value one below the target leaves a gap of 1, which is within the snap
        // distance of 2, so the next Update jumps straight to value with no easing.
        displayedValue = value - 1; 
        Value = value;
    }
    // Update is called once per frame
    void Update()
    {
        if (differentBarAnimation)
        {
            DifferentBarAnimation();
            return;
        }

        // Value is always raised to Min, but it is lowered to Max only when checkLimit is set, so
        // without it the fill fraction can pass 1.
        if (Value < Min)
        {
            Value = Min;
        }
        else if (Value > Max && checkLimit)
        {
            Value = Max;
        }

        if (displayedValue != Value)
        {
            // Each frame closes lerpTime of the gap, then snaps once within 2. From 0 toward 100
            // at 0.1, it shows 10, 19, 27.1 and so on.
            displayedValue = Mathf.Lerp(displayedValue, Value, lerpTime);
            if (Mathf.Abs(displayedValue - Value) <= 2)
            {
                displayedValue = Value;
            }
        }

        // This is the fraction of the range: Min 0, Max 100 and shown 27 give 0.27 and the text
        // 27/100.
        float f = (displayedValue - Min) / (Max - Min);
        
        // The text is rebuilt only when this fraction or Max changes, not every frame.
        if (fa != f || Max != oldMax)
        {
            
            if (Bar != null)
            {
                Bar.fillAmount = f;
            }
           

            fa = f;

            if (!MinusMin)
            {
                if (!Unlimited)
                {
                    txt = ((int)(displayedValue)).ToString() + "/" + Max.ToString();
                }
                else
                {
                    txt = ((int)(displayedValue)).ToString();
                }
            }
            else
            {
                if (!Unlimited)
                {
                    // With Min 20, Max 120 and shown 50, this gives 30/100.
                    txt = ((int)(displayedValue - Min)).ToString() + "/" + (Max - Min);
                }
                else
                {
                    txt = ((int)(displayedValue - Min)).ToString();
                }
            }

            text.text = UPersian.Utils.UPersianUtils.RtlFix(txt);

            oldMax = Max;

            // At or above Max the text Animator is enabled. Below it, the Animator is disabled and
            // the colour saved in Start is put back.
            if (TextBlink)
            {
                if (displayedValue >= Max)
                {
                    if (anim != null)
                    {
                        anim.enabled = true;
                    }
                }
                else
                {
                    if (anim != null)
                    {
                        anim.enabled = false;
                    }

                    text.color = defaultColor;
                }
            }

        }
    }
	
	void DifferentBarAnimation()
    {
        if (Value < Min)
        {
            Value = Min;
        }
        else if (Value > Max && checkLimit)
        {
            Value = Max;
        }

        if (displayedValue != Value)
        {
            displayedValue = Mathf.Lerp(displayedValue, Value, lerpTime);
            if (Mathf.Abs(displayedValue - Value) <= 2)
            {
                displayedValue = Value;
            }
        }

        // Unlike Update, the target fraction uses Value directly. The bar's own fill fa is eased
        // toward it by lerpTime each frame, with no snap step.
        float f = ((float)(Value - Min)) / (Max - Min);
        
        if (fa != f || Max != oldMax)
        {
			fa  = Mathf.Lerp(fa, f, lerpTime);
            
			if (Bar != null)
			{
				Bar.fillAmount = fa ;
			}
        

            if (!MinusMin)
            {
                if (!Unlimited)
                {
                    txt = ((int)(displayedValue)).ToString() + "/" + Max.ToString();
                }
                else
                {
                    txt = ((int)(displayedValue)).ToString();
                }
            }
            else
            {
                if (!Unlimited)
                {
                    txt = ((int)(displayedValue - Min)).ToString() + "/" + (Max - Min);
                }
                else
                {
                    txt = ((int)(displayedValue - Min)).ToString();
                }
            }

            text.text = UPersian.Utils.UPersianUtils.RtlFix(txt);

            oldMax = Max;

            if (TextBlink)
            {
                if (displayedValue >= Max)
                {
                    if (anim != null)
                    {
                        anim.enabled = true;
                    }
                }
                else
                {
                    if (anim != null)
                    {
                        anim.enabled = false;
                    }

                    text.color = defaultColor;
                }
            }
        }
    }
}
