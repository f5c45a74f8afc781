using UnityEngine;

/// <summary>
/// A chest in the chest-opening show (ShopChestDisplayer picks the prefab whose ChestId matches
/// the chest kind). Open plays the lid opening on the first tap, Jump a hop for each later reward.
/// </summary>
public class ChestController : MonoBehaviour
{
    public int ChestId;
    public Animator animator;

    public void Open()
    {
        animator.Play("ChestOpen");
    }

    public void Jump()
    {
        animator.Play("ChestJump");
    }
}
