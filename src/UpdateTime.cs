using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A building's upgrade countdown: the time left until EndTime, and the gems that would finish
/// the upgrade now (GemPerHour for each started minute's share, as the building dialogs charge).
/// </summary>
public class UpdateTime : MonoBehaviour
{
    public Text txtTime;
    public Text txtGem;

    public DateTime EndTime;
    public float GemPerHour;

    void Update()
    {
        TimeSpan left = EndTime - DateTime.Now;
        if (left < TimeSpan.Zero)
            left = TimeSpan.Zero;
        txtTime.text = Utility.TimeSpanToText(left);
        if (txtGem != null)
            txtGem.text = ((int)Mathf.Ceil((float)left.TotalMinutes * (GemPerHour / 60f))).ToString();
    }
}
