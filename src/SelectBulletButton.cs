using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bullet of the ammo picker dialog: its icon and stock; a click passes its id to OnClick.
/// </summary>
public class SelectBulletButton : MonoBehaviour
{
    public Image icon;
    public Text txtCount;

    public int bulletId;
    public Sprite sprite;
    public int count;
    public Action<int> OnClick;

    void Start()
    {
        icon.sprite = sprite;
        txtCount.text = count.ToString();
        GetComponent<Button>().onClick.AddListener(() => OnClick(bulletId));
    }
}
