using UnityEngine;

/// <summary>
/// The bars of the player's experience, metal and oil at the top of the menu and of the weapon
/// choice. It is kept across scenes (a later copy removes itself) and follows SharedInfo.resources
/// every frame; the menu sets the bars' ranges.
/// </summary>
public class ResourceBarController : MonoBehaviour
{
    public static ResourceBarController instance;

    public StorageBarController barXP;
    public StorageBarController barMetal;
    public StorageBarController barOil;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Shows the current values at once, without easing up to them.
    /// </summary>
    public void Initialize(int xp)
    {
        barXP.SetValues(xp);
        barMetal.SetValues(SharedInfo.resources.Metal);
        barOil.SetValues(SharedInfo.resources.Oil);
    }

    public void Show()
    {
        gameObject.active = true;
    }

    public void Hide()
    {
        gameObject.active = false;
    }

    void Update()
    {
        barXP.Value = SharedInfo.resources.XP.Get();
        barMetal.Value = SharedInfo.resources.Metal;
        barOil.Value = SharedInfo.resources.Oil;
    }
}
