using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ammo shop's show of an upgraded bullet card: Show puts up the card with its new level and,
/// showTime seconds later, hides it and calls back.
/// </summary>
public class CardUpdaterController : MonoBehaviour
{
    public static CardUpdaterController instance;

    public GameObject panel;
    public Image imgIcon;
    public Text txtLevel;
    public ListOfSprites bulletSprites;
    public float showTime = 1.5f;

    private Action hidden;

    void Awake()
    {
        instance = this;
    }

    public void Show(int ammoId, int level, Action callback)
    {
        hidden = callback;
        imgIcon.sprite = bulletSprites.sprites[ammoId];
        txtLevel.text = string.Format(MessaageManager.GetMessage(6), level);
        panel.SetActive(true);
        Invoke("Hide", showTime);
    }

    void Hide()
    {
        panel.SetActive(false);
        if (hidden != null)
        {
            hidden();
        }
    }
}
