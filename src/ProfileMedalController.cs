using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A medal on the profile dialog. A leaderboard medal shows how many times the player won it
/// (Init). An achievement medal has one sub-achievement per grade, listed in subAchivementsId from
/// the lowest up with a sprite each in gradeSprites; Init2 shows the highest grade reached.
/// </summary>
public class ProfileMedalController : MonoBehaviour
{
    public List<string> subAchivementsId = new List<string>();
    public Sprite[] gradeSprites;
    public Image imgMedal;
    public Text txtCount;

    private int shownGrade = -1;

    /// <summary>
    /// A medal never won stays grey.
    /// </summary>
    public void Init(int count, bool showCount)
    {
        txtCount.gameObject.SetActive(showCount);
        txtCount.text = count.ToString();
        imgMedal.color = count > 0 ? Color.white : Color.gray;
    }

    public void Init2(string subAchivementId)
    {
        int grade = subAchivementsId.IndexOf(subAchivementId);
        if (grade <= shownGrade)
        {
            return;
        }
        shownGrade = grade;
        imgMedal.sprite = gradeSprites[grade];
        imgMedal.color = Color.white;
    }
}
