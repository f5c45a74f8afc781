/*
 * Shows Value against Max with two images, updating every frame in edit mode too. Below Max only
 * Bar1 fills; at or above Max, Bar1 empties and Bar2 fills completely.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class TwoColorBar : MonoBehaviour {

	public Image Bar1;

	public Image Bar2;

	public Text txtValue ;
    public float Max;
    public float Value ;
	public bool limitValue = true;

    public bool ShowMax;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(limitValue && Value > Max)
		{
			Value = Max;
		}

		// This runs after the clamp, so with Max 0 a positive Value is first cut to 0 when
		// limitValue is set. Max then becomes 100.
		if(Max == 0)
		{
			Max = 100;
		}
		
		// For example, Value 40 and Max 80 fill Bar1 to 0.5.
		float f = Value / Max;

		if(f < 1)
		{
			Bar1.fillAmount = f;
			Bar2.fillAmount = 0;
		}
		else
		{
			Bar1.fillAmount = 0;
			Bar2.fillAmount = 1;
		}


		if(txtValue != null)
		{
            if (!ShowMax)
			    txtValue.text = ((int)Value).ToString();
            else
                txtValue.text = ((int)Value).ToString() + "/" + ((int)Max).ToString();                
		}
	}
}
