using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player's chat bubble beside its health bar: one bubble per chat message, shown for a few
/// seconds.
/// </summary>
public class InBattleMessageController : MonoBehaviour
{
    public List<GameObject> messages;
    public float showSeconds = 3f;

    public void Show(int msgId)
    {
        for (int i = 0; i < messages.Count; i++)
            messages[i].SetActive(i == msgId);
        gameObject.SetActive(true);
        CancelInvoke("Hide");
        Invoke("Hide", showSeconds);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
