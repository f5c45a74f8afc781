using UnityEngine;

/// <summary>
/// Also runs in the editor, keeping the item upright there.
/// </summary>
[ExecuteInEditMode]
public class UIObjectNoRotate : MonoBehaviour {

    RectTransform rectT;

    // Use this for initialization
    void Start() {
        rectT = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update() {
        // protect rotate
        rectT.rotation = Quaternion.Euler(0,0,0);
    }
}
