using UnityEngine;
using UnityEngine.UI;
using UPersian.Utils;

public class UIRTLText : MonoBehaviour {
    private TextAsset textAsset;
    string txt="";

    // Use this for initialization
    void Start() {

        txt = "11111111111";
    }

    // Update is called once per frame
    void Update() {

        // Reapplies RtlFix only when the text changed since the last fix, so fixed text isn't
        // processed twice.
        if (txt != GetComponent<Text>().text) {
            txt = GetComponent<Text>().text = UPersian.Utils.UPersianUtils.RtlFix(GetComponent<Text>().text);
        }


    }
}
