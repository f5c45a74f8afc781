using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The label must be a Text on the first child; with no child, GetChild(0) throws in Awake.
/// </summary>
public class ButtonTextController : MonoBehaviour {


    // store reference to the text component
    // - using the name textObject to not confuse it
    //      with the gameObject's name in the inspector
    private Text textObject;

    // Use this for initialization
    private void Awake()
    {
        // since this method is called beforeand Start() or Update()
        // it is the perfect place to make sure we can get a reference to
        // the text component and store it on our public property.
        textObject = gameObject
            .transform
            .GetChild(0)
            .gameObject
            .GetComponent<Text>();
    }

    // expose the textObject's text
    public string text
    {
        // If the first child has no Text, this reads as empty and writes are ignored.
        get
        {
            if (textObject == null)
                return "";
            return textObject.text;
        }
        set
        {
            if (textObject != null)
                textObject.text = value;
        }
    }
    // Update is called once per frame
    void Update () {
		
	}
}
