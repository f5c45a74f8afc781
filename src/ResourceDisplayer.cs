/*
 * Shows one resource as a fill bar and a text label, with changes animated over several frames.
 * Each frame, Update reads the current amount and its range from SharedInfo for the chosen
 * resourceType and clamps the amount to that range. It then eases a displayed value toward the
 * amount and refreshes the bar and label only when the fill fraction changes. SetValue jumps the
 * display straight to a given number.
 */
using UnityEngine.UI;
using UnityEngine;
public class ResourceDisplayer : MonoBehaviour
{
    public ResourceType resourceType;
    /// <summary>
    /// Starting at -1 makes the first frames animate upward from below zero.
    /// </summary>
    float displayedValue = -1;
    public Image Bar;
    public Text text;
    string txt = "";
    public bool ShowMax;
    public bool minusMijn;
    public bool hasLimit = true;
    /// <summary>
    /// Last fill fraction written. The bar and text are rewritten only when this changes.
    /// </summary>
    float fa = -1;
    float vel;
    int Max = 100;
    int Value = 27;

    void Update()
    {
        switch (resourceType)
        {
            case ResourceType.Gem:
                Value = SharedInfo.resources.Gem.Get();
                Max = 999999;
                break;
            case ResourceType.Metal:
                Value = SharedInfo.resources.Metal;
                Max = SharedInfo.menuData.MetalCollector.Capacity();
                break;
            case ResourceType.Oil:
                Value = SharedInfo.resources.Oil;
                Max = SharedInfo.menuData.OilCollector.Capacity();
                break;
            case ResourceType.Experience:
                Value = SharedInfo.resources.XP.Get();
                // Picks the level whose range holds the current XP, so the bar shows progress
                // within that level.
                C_Level l = SharedInfo.cache.biuldingLevels.Exp.Find(x => (x.LMinValue <= Value) && (!(x.LMaxValue < Value)));
                Min = l.LMinValue;
                Max = l.LMaxValue;
                break;
            default:
                break;
        }
        if (Value < Min)
            Value = Min;
        else if (hasLimit && Value > Max)
            Value = Max;
        if (displayedValue != Value)
        {
            // Moves 10% of the gap each frame, e.g. 0→100 gives 10, then 19. It snaps to the
            // target once within 2.
            displayedValue = Mathf.Lerp(displayedValue, Value, .1f);
            if (Mathf.Abs(displayedValue - Value) <= 2)
                displayedValue = Value;
        }

        // Example: Min 100, Max 200 and displayed 150 give 0.5.
        float a = (displayedValue - Min) / (Max - Min);

        if (fa != a)
        {
            if (Bar != null)
                Bar.fillAmount = a;
            fa = a;
            if (text != null)
            {
                if (!minusMijn)
                {
                    string valueText = ((int)displayedValue) + "/" + Max;
                    if (!ShowMax)
                        valueText = ((int)displayedValue) + "";
                    text.text = valueText;
                    txt = valueText;
                }
                else
                {
                    // Shows progress inside the range, e.g. XP 150 in a 100–200 level reads
                    // "50/100".
                    string valueText = ((int)(displayedValue - Min)) + "/" + (Max - Min);
                    if (!ShowMax)
                        valueText = ((int)(displayedValue - Min)) + "";
                    text.text = valueText;
                    txt = valueText;
                }
            }
        }
    }

    /// <summary>
    /// Sets the value with no easing and always uses the absolute "value/Max" format. For resource
    /// types the switch handles, the next Update replaces Value from SharedInfo.
    /// </summary>
    public void SetValue(int value)
    {
        Value = value;
        displayedValue = value;
        if (text != null)
        {
            string valueText = ((int)displayedValue) + "/" + Max;
            if (!ShowMax)
                valueText = ((int)displayedValue) + "";
            text.text = valueText;
            txt = valueText;
        }
    }

    /// <summary>
    /// Stays 0 except for Experience, where it becomes the current level's lower bound.
    /// </summary>
    int Min = 0;
}
