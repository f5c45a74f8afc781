/*
 * Publishes the inspector-assigned gem, oil, metal and XP targets through static fields, so code
 * such as TutorialGiftController can reach them without a reference.
 */
using UnityEngine;

public class CollectorPositions : MonoBehaviour {

	public RectTransform _gemRectTransform;
	public RectTransform _oilRectTransform;
	public RectTransform _metalRectTransform;
	public RectTransform _XPRectTransform;

	public static RectTransform gemRectTransform;

    public static RectTransform oilRectTransform;

	public static RectTransform metalRectTransform;

	public static RectTransform XPRectTransform;


	// Use this for initialization
	void Start () 
	{
		// The statics stay null until this Start runs, and the last instance to start overwrites
		// them.
		gemRectTransform = _gemRectTransform;

        oilRectTransform = _oilRectTransform;

		XPRectTransform = _XPRectTransform;

		metalRectTransform = _metalRectTransform;
	}
}
