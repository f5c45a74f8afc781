using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An on/off switch drawn as a button (settings dialog). A tap flips IsOn, shows the new state and
/// then calls Click. It starts from DefaultValue until IsOn is set.
/// </summary>
public class ToggleButton : MonoBehaviour
{
    public bool DefaultValue;
    public Action Click;
    public GameObject onState;
    public GameObject offState;

    private bool isOn;

    public bool IsOn
    {
        get
        {
            return isOn;
        }
        set
        {
            isOn = value;
            onState.SetActive(isOn);
            offState.SetActive(!isOn);
        }
    }

    void Awake()
    {
        isOn = DefaultValue;
        GetComponent<Button>().onClick.AddListener(btn_Click);
    }

    void Start()
    {
        IsOn = isOn;
    }

    void btn_Click()
    {
        IsOn = !IsOn;
        if (Click != null)
        {
            Click();
        }
    }
}
