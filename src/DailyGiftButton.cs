using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One of the quest dialog's three daily gifts; Step (1 to 3) is its place in the row. The row's
/// current step is the next gift to take: gifts before it are taken, and the current one can be
/// taken once its time has come (until then it counts down). A tap on it passes Step to Click.
/// </summary>
public class DailyGiftButton : MonoBehaviour
{
    public int Step;
    public Action<int> Click;

    public Button btn;
    public Image imgIcon;
    public ListOfSprites bulletSprites;
    public Text txtValue;
    public Text txtTimer;
    public GameObject takenObject;

    private int currentStep;
    private DateTime readyTime;

    void Awake()
    {
        btn.onClick.AddListener(btn_Click);
    }

    /// <summary>
    /// Every daily gift is ammo: AmmoId picks the icon and value is the count.
    /// </summary>
    public void Init(C_DailyGift gift, int step, DateTime completeDateTime)
    {
        imgIcon.sprite = bulletSprites.sprites[gift.AmmoId];
        txtValue.text = gift.value.ToString();
        currentStep = step;
        readyTime = completeDateTime;
    }

    /// <summary>
    /// Called after a gift is taken. The next one waits until the reset time the menu has just
    /// set.
    /// </summary>
    public void SetStep(int step)
    {
        currentStep = step;
        readyTime = UIController.instance.dailyGiftResetTime;
    }

    bool IsReady()
    {
        return currentStep == Step && readyTime <= DateTime.Now;
    }

    void Update()
    {
        btn.interactable = IsReady();
        takenObject.SetActive(currentStep > Step);
        txtTimer.text = currentStep == Step && !IsReady() ? Utility.TimeSpanToText(readyTime - DateTime.Now) : "";
    }

    void btn_Click()
    {
        if (IsReady() && Click != null)
        {
            Click(Step);
        }
    }
}
