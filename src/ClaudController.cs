/*
 * Scrolls a sprite rightwards at speed units per second and wraps it back to the left.
 */
using UnityEngine;

public class ClaudController : MonoBehaviour
{
    float imageWidth;
    public float speed = 100;
    public float deltaX = 200;
    // Use this for initialization
    void Start ()
    {
        imageWidth = GetComponent<SpriteRenderer>().sprite.rect.width;
    }
	
	// Update is called once per frame
	void FixedUpdate ()
	{

        float newPos = transform.position.x + speed*Time.deltaTime;
        // With deltaX 200, passing x 1560 jumps it to minus the sprite's pixel width minus 200.
        if (newPos > 1360 + deltaX)
        {
            newPos = -imageWidth - deltaX;
        }

        transform.position = new Vector3(newPos, transform.position.y, 0);



	}
}
