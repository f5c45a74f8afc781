/*
 * Drives two independent screen flashes, each a sprite whose alpha fades from a given strength to
 * zero over time1 or time2 seconds. Shock and Shock2 start a flash, and Update fades each one and
 * hides its sprite when its time is up. Start stores the object in the static instance for other
 * code to call.
 */
using UnityEngine;

public class CameraShock : MonoBehaviour
{
    public static CameraShock instance;

    float _Shock1;
    float _Shock2;
    private bool enabled1;
    private bool enabled2;
    private float elapsedTime1;
    private float elapsedTime2;
    public float time1;

    public float time2 = 0.5f;

    public Color color1;
    public Color color2 = Color.red;
    void Start ()
    {
        instance = this;
    }

    private Vector2 spriteSize = new Vector2(5f,40f);
   

    
    public SpriteRenderer spr1;
    public SpriteRenderer spr2;

    private float alpha1;
    private float alpha2;


    /// <summary>
    /// The sprite art measures 5 by 40 units, so a target of (10, 80) gives a scale of (2, 2) and
    /// puts the centre at (5, 40).
    /// </summary>
    public void SetSize(Vector2 scale)
    {
        transform.localScale = new Vector3(scale.x/spriteSize.x,scale.y/spriteSize.y,1);
        transform.position  = new Vector3((scale.x/2f) , (scale.y/2f),0f);
    }

    public void Shock(float shock, Color clr)
    {
        // alpha1 is the remaining fade fraction, not the shown alpha: a flash of strength 1 at
        // fraction 0.6 blocks a new one of 0.5.
        if (shock < alpha1)
        {
            return;
        }
        color1 = clr;
        // Strengths above 1 become 1, and zero or below becomes 0.1.
        if (shock > 1)
        {
            _Shock1 = 1;
        }
        else if (shock <= 0)
        {
            _Shock1 = 0.1f;
        }
        else
        {
            _Shock1 = shock;

        }
        spr1.enabled = true;
        elapsedTime1 = 0;
        enabled1 = true;
    }

    /// <summary>
    /// Same rules as Shock, applied to the second sprite and its own fade state.
    /// </summary>
    public void Shock2(float shock,Color clr)
    {
        if (shock < alpha2)
        {
            return;
        }
        color2 = clr;
        if (shock > 1)
        {
            _Shock2 = 1;
        }
        else if (shock <= 0)
        {
            _Shock2 = 0.1f;
        }
        else
        {
            _Shock2 = shock;
        }
        spr2.enabled = true;
        elapsedTime2 = 0;
        enabled2 = true;
    }
    // Update is called once per frame
    void Update ()
    {
        if (enabled1)
        {
            elapsedTime1 += Time.deltaTime;

            // With time1 0.5 and strength 0.8, after 0.25 s the fraction is 0.5 and the sprite
            // alpha is 0.4.
            alpha1 = (1 - (elapsedTime1 / time1));
            if (alpha1 < 0)
            {
                alpha1 = 0;

            }
            else if (alpha1 > 1)
            {
                alpha1 = 1;
            }
           
            var a = alpha1*_Shock1;
            if (a > 1)
            {
                a = 1;
            }
            spr1.color = new Color (color1.r,color1.g,color1.b, a);
            // Once the time passes, the fraction rests at 0, so any later non-negative shock is
            // accepted.
            if (elapsedTime1 > time1)
            {
                enabled1 = false;
                spr1.enabled = false;

            }


        }
        if (enabled2)
        {
            elapsedTime2 += Time.deltaTime;

            alpha2 = (1 - (elapsedTime2 / time2));
            if (alpha2 < 0)
            {
                alpha2 = 0;

            }
            else if (alpha2 > 1)
            {
                alpha2 = 1;

            }
            
            var a = alpha2 * _Shock2;
            if (a > 1)
            {
                a = 1;
            }
            spr2.color = new Color(color2.r, color2.g, color2.b, a);
            if (elapsedTime2 > time2)
            {
                enabled2 = false;
                spr2.enabled = false;
            }
        }
    }
}
