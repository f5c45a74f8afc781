/*
 * Draws a two-part bar, in edit mode too. Bar1 fills to Value/Max and Bar2 to NextLevelValue/Max,
 * with a splitter marking the gain and an optional label for it. Each Update clamps both values to
 * Max and replaces a Max of 0 with 100. It then places the splitter and text and writes the fills
 * and labels.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class TwoPartBarController : MonoBehaviour
{

    public Image Bar1;

    public Image Bar2;

    public Text txtValue;

    public Text txtIncreament;

    public RectTransform splitRT;

    public float Max;
    public float Value;

    public float NextLevelValue;

    public float minimumSplitterPosition;
    public bool centerText;

    public float textCenterAnchore = 32;

    public bool ShowMax;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Value > Max)
        {
            Value = Max;
        }

        if (NextLevelValue > Max)
        {
            NextLevelValue = Max;
        }

        // This runs after the clamps, so with Max 0 any positive values are first cut to 0.
        if (Max == 0)
        {
            Max = 100;
        }

        float f = Value / Max;
        if (splitRT != null)
        {
            // A gain under 1 hides the splitter, and with centerText the value text is then
            // centred on the bar.
            if (NextLevelValue - Value < 1)
            {
                splitRT.gameObject.active = false;
                if (centerText)
                {
                    txtValue.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
                    txtValue.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, txtValue.GetComponent<RectTransform>().anchoredPosition.y);
                    txtValue.alignment = TextAnchor.MiddleCenter;
                }
            }
            else
            {
                splitRT.gameObject.active = true;
                if (!centerText)
                {
                    // The splitter sits at Bar1's width times the fill, floored at
                    // minimumSplitterPosition. A width of 200 with Value 30 of 100 gives 60.
                    float splitX = Bar1.GetComponent<RectTransform>().sizeDelta.x * f;
                    if (splitX < minimumSplitterPosition)
                    {
                        splitX = minimumSplitterPosition;
                    }

                    splitRT.anchoredPosition = new Vector2(splitX, splitRT.anchoredPosition.y);
                }
                else
                {
                    // Centred mode fixes the splitter at 0 and right-aligns the value text so it
                    // ends textCenterAnchore units left of its anchor.
                    splitRT.anchoredPosition = new Vector2(0, splitRT.anchoredPosition.y);
                    txtValue.GetComponent<RectTransform>().pivot = new Vector2(1, 0.5f);
                    txtValue.GetComponent<RectTransform>().anchoredPosition = new Vector2(-textCenterAnchore, txtValue.GetComponent<RectTransform>().anchoredPosition.y);
                    txtValue.alignment = TextAnchor.MiddleRight;
                }
            }
        }
        Bar1.fillAmount = f;

        float f2 = NextLevelValue / Max;
        Bar2.fillAmount = f2;

        if (txtValue != null)
        {
            if (!ShowMax)
                txtValue.text = ((int)Value).ToString();
            else
                txtValue.text = ((int)Value).ToString() + "/" + ((int)Max).ToString();
        }
        if (txtIncreament != null)
        {
            // A gain below 1 leaves the increment text empty. Other gains are truncated, so 12.7
            // shows 12.
            float increament = NextLevelValue - Value;

            if (increament < 1)
            {
                txtIncreament.text = "";
            }
            else
            {
                txtIncreament.text = ((int)increament).ToString();
            }
        }
    }
}
