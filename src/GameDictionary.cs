using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Has no fields and does nothing each frame.
/// </summary>
public class GameDictionary : MonoBehaviour
{
	// Update is called once per frame
	void Update()
	{

	}
}
