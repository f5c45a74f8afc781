/*
 * A chat pick list: choosing a button closes the dialog and reports the button's index through
 * Click. Toggle opens or closes it with animations.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChatDialogController : MonoBehaviour
{
    public List<Button> buttons;
public Animator animator;
    public System.Action<int> Click;
    void Awake ()
    {
		for (int i = 0; i < buttons.Count; i++)
		{
		    CreateListener(i);
		}

	}
    

    /// <summary>
    /// A separate method gives each lambda its own copy of index. Capturing the for-loop variable
    /// would share one value.
    /// </summary>
    void CreateListener(int index)
    {
        buttons[index].onClick.AddListener(() =>
        {
            Button_Click(index);
        });
    }

    void Button_Click(int index)
    {
        Hide();
        if (Click != null)
        {
            Click(index);
        }
        
    }

    public void Toggle()
    {
        if (gameObject.active)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    public void Show()
    {
        gameObject.active = true;
        animator.Play("ChatDialogOpen");
    }
    public void Hide()
    {
        animator.Play("ChatDialogClose");
        // The object stays active for the 0.5 s close animation.
        Invoke("disable",0.5f);
    }

    void disable()
    {
        gameObject.active = false;
        
    }
}
