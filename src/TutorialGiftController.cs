/*
 * Shows a reward popup with a number and sends a resource flight from it toward the matching
 * collector for metal, oil or gem. It then hides itself after 2.5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialGiftController : MonoBehaviour
{
	public Animator anim;
	public Text text;

	public CoinMotion coinMotion;

	public ResourceType resourceType;

	public void Show(int value)
	{
		gameObject.active = true;
		text.text = value.ToString();
		// Targets come from the CollectorPositions statics, which are set in its Start. Other
		// resource types launch no flight.
		switch (resourceType)
		{
			case ResourceType.Metal:
				ResourceFlyer.instance.Collect(transform.transform, CollectorPositions.metalRectTransform, ResourceType.Metal, 10, 0.05f, 0, "fuix_(23)");
				break;
			case ResourceType.Oil:
				ResourceFlyer.instance.Collect(transform.transform, CollectorPositions.oilRectTransform, ResourceType.Oil, 10, 0.05f, 0, "fuix_(23)");
				break;
			case ResourceType.Gem:
				ResourceFlyer.instance.Collect(transform.transform, CollectorPositions.gemRectTransform, ResourceType.Gem, 10, 0.05f, 0, "fuix_(23)");
				break;
			case ResourceType.Toman:
				break;
			case ResourceType.Experience:
				break;
			case ResourceType.Coin:
				break;
			case ResourceType.Trophy:
				break;

		}

		// Cancelling first means a repeated Show restarts the 2.5 second timer instead of stacking
		// hides.
		CancelInvoke("Disable");
		Invoke("Disable", 2.5f);
	}

	private void Disable()
	{
		gameObject.active = false;
	}
}
