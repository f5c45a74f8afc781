using System.Collections;
using UnityEngine;

/// <summary>
/// A reward card after a battle: it flies from the beaten tank to its place face down, turns over
/// on Click to show the reward (metal when ammoId is -1, else that ammo), and on Hide flies to the
/// player's tank and is gone.
/// </summary>
public class BattleReward : MonoBehaviour
{
    public GameObject back;
    public GameObject front;
    public TextMesh txtReward;
    public float flySeconds = 0.3f;

    public int ammoId;
    public int count;
    public BulletType type;
    Vector3 collectPosition;

    public void Initialize(int _ammoId, int _count, BulletType _type, Vector3 position, Vector3 _collectPosition)
    {
        ammoId = _ammoId;
        count = _count;
        type = _type;
        collectPosition = _collectPosition;
        txtReward.text = (ammoId < 0 ? "" : MessaageManager.GetBulletName(ammoId) + " ") + "x" + count;
        back.SetActive(true);
        front.SetActive(false);
        StartCoroutine(FlyTo(position, false));
    }

    public void Click()
    {
        back.SetActive(false);
        front.SetActive(true);
    }

    public void Hide()
    {
        StartCoroutine(FlyTo(collectPosition, true));
    }

    IEnumerator FlyTo(Vector3 target, bool destroyAtEnd)
    {
        Vector3 from = transform.position;
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime / flySeconds;
            if (t > 1)
                t = 1;
            transform.position = from + (target - from) * t;
            yield return null;
        }
        if (destroyAtEnd)
            Destroy(gameObject);
    }
}
