/*
 * Keeps the door overlay alive across scene loads; Open plays the opening sound and animation,
 * then hides the overlay one second later.
 */
using UnityEngine;

public class DoorCanvaseController : MonoBehaviour
{
	private Animator anim;


	// Use this for initialization
	void Start()
	{
		anim = gameObject.GetComponent<Animator>();
		DontDestroyOnLoad(gameObject);
	}

	public void Open()
	{

		SFXManager.instance.PlayInstance("opendoor",SFXType.UI);
		anim.Play("DoorsOpen");
		Invoke("Disable",1);
	}

	private void Disable()
	{
		gameObject.SetActive(false);
	}
}
