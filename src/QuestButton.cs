using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One daily quest slot of the quest dialog: the quest, its progress toward Target and its
/// rewards (Xp holds the quest's coins). Type "" means the slot is empty. Once the server reports
/// the quest complete, the claim button shows; a tap passes Type to Click, and Open then marks the
/// quest claimed.
/// </summary>
public class QuestButton : MonoBehaviour
{
    public string Type = "";
    public int Gem;
    public int Metal;
    public int Oil;
    public int Target;
    public int value;
    public int Xp;
    public Action<string> Click;

    public Text txtTitle;
    public Text txtProgress;
    public Image imgProgress;
    public Text txtGem;
    public Text txtMetal;
    public Text txtOil;
    public Text txtXp;
    public Button btnClaim;
    public GameObject claimedObject;

    void Awake()
    {
        btnClaim.onClick.AddListener(btnClaim_Click);
    }

    public void Init()
    {
        txtTitle.text = Type;
        txtGem.text = Gem.ToString();
        txtMetal.text = Metal.ToString();
        txtOil.text = Oil.ToString();
        txtXp.text = Xp.ToString();
        ShowProgress();
        btnClaim.gameObject.SetActive(false);
        claimedObject.SetActive(false);
    }

    public void Complete()
    {
        value = Target;
        ShowProgress();
        btnClaim.gameObject.SetActive(true);
    }

    public void Open()
    {
        btnClaim.gameObject.SetActive(false);
        claimedObject.SetActive(true);
    }

    void ShowProgress()
    {
        txtProgress.text = value + "/" + Target;
        imgProgress.fillAmount = Target > 0 ? Mathf.Clamp01((float)value / Target) : 0;
    }

    void btnClaim_Click()
    {
        if (Click != null)
        {
            Click(Type);
        }
    }
}
