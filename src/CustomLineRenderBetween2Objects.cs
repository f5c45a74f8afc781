/*
 * Stretches a two-point LineRenderer between two transforms each frame, on the sorting layer and
 * order set in the inspector.
 */
using UnityEngine;

public class CustomLineRenderBetween2Objects : MonoBehaviour
{

    LineRenderer lr;
    public Transform target1;
    public Transform target2;
    public string sortingLayerName;
    public int sortingOrder;
	// Use this for initialization
	void Start ()
	{
	    lr = GetComponent<LineRenderer>();
        lr.sortingLayerName = sortingLayerName;
        lr.sortingOrder = sortingOrder;
	}
	
	// Update is called once per frame
	void LateUpdate ()
    {
        lr.SetPosition(0, target1.position);
        lr.SetPosition(1, target2.position);
    }
}
