using UnityEngine;

public class RotateObject : MonoBehaviour {

	public float RotateSpeed = 0.1f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Rebuilds rotation from Z alone every frame, so X and Y tilt is discarded; RotateSpeed is
		// degrees per second.
		transform.rotation = Quaternion.Euler(0, 0, transform.eulerAngles.z + RotateSpeed* Time.deltaTime);

	}
}
