/*
 * Keeps OK disabled for five seconds after Start, then Invoke enables it through ActiveOkButton.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DialogUpdateFeatures : Dialog
{
    public Button btnOK;

    void Start()
    {
        btnOK.interactable = false;
        // Invoke finds the method by this string, so it must match ActiveOkButton's name exactly.
        Invoke("ActiveOkButton",5);
    }

    void ActiveOkButton()
    {
        btnOK.interactable = true;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
