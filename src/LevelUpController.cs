using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One building of the main menu: tapping it calls OnClick. It shows the building's level, the
/// countdown of a running upgrade, the marker of a finished upgrade waiting to be claimed, and for
/// the collectors how full they are.
/// </summary>
public class LevelUpController : MonoBehaviour
{
    public Action OnClick;

    public Button button;
    public Text txtLevel;
    public UpdateTime timer;
    public GameObject updateComplete;
    /// <summary>
    /// Only the metal and oil collectors have one.
    /// </summary>
    public Image collectorBar;

    public bool updateCompletedVisible { get; private set; }

    void Start()
    {
        if (button == null)
            button = GetComponent<Button>();
        button.onClick.AddListener(button_Click);
    }

    void button_Click()
    {
        if (OnClick != null)
            OnClick();
    }

    public void SetLevel(int level)
    {
        txtLevel.text = level.ToString();
    }

    /// <summary>
    /// Shows the countdown to endTime; gemPerHour prices finishing it now.
    /// </summary>
    public void ShowTimer(DateTime endTime, float gemPerHour)
    {
        timer.EndTime = endTime;
        timer.GemPerHour = gemPerHour;
        timer.gameObject.active = true;
    }

    public void HideTimer()
    {
        timer.gameObject.active = false;
    }

    public void ShowUpdateComplete()
    {
        updateCompletedVisible = true;
        updateComplete.active = true;
    }

    public void HideUpdateComplete()
    {
        updateCompletedVisible = false;
        updateComplete.active = false;
    }

    /// <summary>
    /// Fills the collector's bar with value out of capacity.
    /// </summary>
    public void SetCollector(float value, float capacity)
    {
        if (collectorBar != null)
            collectorBar.fillAmount = capacity > 0 ? Mathf.Clamp01(value / capacity) : 0;
    }

    /// <summary>
    /// Flies the collected resource from the building to its counter: one icon for each tenth of
    /// the collector that was full.
    /// </summary>
    public void Collect(float fillAmount, ResourceType resourceType)
    {
        RectTransform to = resourceType == ResourceType.Oil ? CollectorPositions.oilRectTransform : CollectorPositions.metalRectTransform;
        if (ResourceFlyer.instance == null || to == null)
            return;
        ResourceFlyer.instance.Collect(transform, to, resourceType, Mathf.Max(1, Mathf.RoundToInt(fillAmount * 10)), 0.05f);
    }
}
