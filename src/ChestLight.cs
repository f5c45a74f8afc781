/*
 * Pulses a sprite's alpha between 0 and alpha, also in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChestLight : MonoBehaviour
{
    public float speed = 1f;
    public float alpha;
    public float add;
    SpriteRenderer sp;

    float t;
	// Use this for initialization

	void Start ()
	{
	    sp = GetComponent<SpriteRenderer>();
        t = 0;
	}

	// Update is called once per frame
	void Update ()
	{
        t += Time.deltaTime*speed;
	    if (t > Mathf.PI)
	    {
	        t = 0;
	    }
	    if (t < 0)
	    {
	        t = Mathf.PI;
	    }

	    // t cycles from 0 to π, which is one full pulse of |sin|, and add shifts the phase.
	    sp.color = new Color(1f,1f,1f,alpha*Mathf.Abs(Mathf.Sin(t+add)));
	}
}
