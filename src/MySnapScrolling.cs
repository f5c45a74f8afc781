using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The garage's strip of tank cards, one NewTankButton per tank, that settles on one card at a
/// time. A swipe of more than 100 px (as bgTouchController counts it) moves one card; OnChange then
/// gets the tank in the middle and whether the strip went to the card on the right. Swipes made
/// while a dialog is open do not move it. DoScroll moves to a card without OnChange, for a caller
/// that already shows that tank.
/// </summary>
public class MySnapScrolling : MonoBehaviour
{
    public NewTankButton tankButtonPrefab;
    public RectTransform content;
    public float cardWidth = 400;
    public float snapTime = 0.2f;
    public Action<int, bool> OnChange;

    private List<NewTankButton> buttons = new List<NewTankButton>();
    private int page;
    private float pointerStartX;
    private bool swiping;
    private float velocity;
    private float swipeThreshold = 100;

    /// <summary>
    /// One card per tank in the given order, each with the level the player owns (0 if none).
    /// </summary>
    public void Initialize(List<C_TankInfo> tanks, List<C_PlayerTank> playerTanks)
    {
        foreach (NewTankButton button in buttons)
        {
            Destroy(button.gameObject);
        }
        buttons.Clear();

        foreach (C_TankInfo tank in tanks)
        {
            NewTankButton button = Instantiate(tankButtonPrefab, content);
            button.GetComponent<RectTransform>().anchoredPosition = new Vector2(buttons.Count * cardWidth, 0);
            C_PlayerTank owned = playerTanks.Find(x => x.TankId == tank.Id);
            button.Initial(tanks, tank.Id, owned != null ? owned.Level : 0);
            buttons.Add(button);
        }
    }

    /// <summary>
    /// The place of a tank's card in the strip, or -1.
    /// </summary>
    public int GetTankIndex(int tankId)
    {
        return buttons.FindIndex(x => x.GetTankId() == tankId);
    }

    public void DoScroll(int index)
    {
        if (index >= 0 && index < buttons.Count)
        {
            page = index;
        }
    }

    public void BuyTank(int tankId)
    {
        buttons[GetTankIndex(tankId)].BuyTank();
    }

    public void UpgradeTank(int tankId, int level)
    {
        buttons[GetTankIndex(tankId)].Upgrade(level);
    }

    /// <summary>
    /// Swiping left brings in the card on the right. The ends of the strip do not wrap.
    /// </summary>
    void Swipe(float travel)
    {
        int next = page;
        if (travel < -swipeThreshold)
        {
            next++;
        }
        else if (travel > swipeThreshold)
        {
            next--;
        }
        if (next == page || next < 0 || next >= buttons.Count)
        {
            return;
        }

        bool toRight = next > page;
        page = next;
        if (OnChange != null)
        {
            OnChange(buttons[page].GetTankId(), toRight);
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            pointerStartX = Input.mousePosition.x;
            swiping = !DialogManager.instance.HasDialog();
        }
        else if (Input.GetMouseButtonUp(0) && swiping)
        {
            swiping = false;
            Swipe(Input.mousePosition.x - pointerStartX);
        }

        // Glides the strip until the current card is in the middle.
        Vector2 position = content.anchoredPosition;
        position.x = Mathf.SmoothDamp(position.x, -page * cardWidth, ref velocity, snapTime);
        content.anchoredPosition = position;
    }
}
