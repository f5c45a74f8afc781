/*
 * Animates resource icons flying between two points, for example from a world object to a UI
 * counter. Each public Collect overload turns its endpoints into world positions, picks the prefab
 * for the resource type, and starts one coroutine that spawns count copies in turn. Each copy
 * follows a randomized three-point DOTween path, plays an optional UI sound when it arrives, then
 * shrinks and is destroyed. Other code reaches the component through the static instance, which is
 * set in Start.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ResourceFlyer : MonoBehaviour
{
    public GameObject GemPrefab;
    public GameObject OilPrefab;
    public GameObject MetalPrefab;
    public GameObject CoinPrefab;
    public GameObject CupPrefab;
    public GameObject XPPrefab;
    /// <summary>
    /// Flight tuning: the end jitter range defaults to 0, so arrivals aim straight at the target;
    /// the fields below set path shape, easing, start jitter range and travel time in seconds.
    /// </summary>
    public int endTelorence;
    public PathType pathType = PathType.CatmullRom;
    public Ease easeType = Ease.InExpo;
    public int startTelorence = 50;
    public float duration = 1f;

    /// <summary>
    /// Set in Start, so it is null until this component's Start has run, and a later instance
    /// replaces it.
    /// </summary>
    public static ResourceFlyer instance;
    // Use this for initialization
	void Start () {
        instance = this;
    }

    public void Collect(Transform from, Transform to, ResourceType resType, int count, float eachDelay = 0.4f, float delay = 0f, string sfxName = "")
    {
        Vector3 _from = from.position;
        Vector3 _to = to.position;
        GameObject prefab = null;
        // A type with no case here leaves prefab null, and the coroutine then spawns nothing.
        switch (resType)
        {
            case ResourceType.Metal: prefab = MetalPrefab; break;
            case ResourceType.Oil: prefab = OilPrefab; break;
            case ResourceType.Gem: prefab = GemPrefab; break;
            case ResourceType.Experience: prefab = XPPrefab; break;
            case ResourceType.Coin: prefab = CoinPrefab; break;
            case ResourceType.Trophy: prefab = CupPrefab; break;
        }
        StartCoroutine(Collect(_from, _to, prefab, count, eachDelay, delay, sfxName));
    }

    public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
    {
        // A null camera passes the point's x and y through unchanged.
        if (cam == null)
        {
            return new Vector2(worldPoint.x, worldPoint.y);
        }
        Vector3 screenPoint = cam.WorldToScreenPoint(worldPoint);
        Vector2 retVal = new Vector2(screenPoint.x, screenPoint.y);
        return retVal;
    }


    public void Collect(Transform from, RectTransform to, ResourceType resType, int count, float eachDelay = 0.4f, float delay = 0f, string sfxName = "")
    {
        Vector3 _from = from.position;
        // For a RectTransform, TransformPoint of the local origin gives the world position of its
        // pivot.
        Vector3 _to = to.TransformPoint(0, 0, 0);
        GameObject prefab = null;
        switch (resType)
        {
            case ResourceType.Metal: prefab = MetalPrefab; break;
            case ResourceType.Oil: prefab = OilPrefab; break;
            case ResourceType.Gem: prefab = GemPrefab; break;
            case ResourceType.Experience: prefab = XPPrefab; break;
            case ResourceType.Coin: prefab = CoinPrefab; break;
            case ResourceType.Trophy: prefab = CupPrefab; break;
        }
        StartCoroutine(Collect(_from, _to, prefab, count, eachDelay, delay, sfxName));
    }

    public void Collect(RectTransform from, Transform to, ResourceType resType, int count, float eachDelay = 0.4f, float delay = 0f, string sfxName="")
    {
        Vector3 _from = from.TransformPoint(0, 0, 0);
        Vector3 _to = to.position;
        GameObject prefab = null;
        switch (resType)
        {
            case ResourceType.Metal: prefab = MetalPrefab; break;
            case ResourceType.Oil: prefab = OilPrefab; break;
            case ResourceType.Gem: prefab = GemPrefab; break;
            case ResourceType.Experience: prefab = XPPrefab; break;
            case ResourceType.Coin: prefab = CoinPrefab; break;
            case ResourceType.Trophy: prefab = CupPrefab; break;
        }
        StartCoroutine(Collect(_from, _to, prefab, count, eachDelay, delay,sfxName));
    }

    public void Collect(RectTransform from, RectTransform to, ResourceType resType, int count, float eachDelay = 0.4f, float delay = 0f, string sfxName="")
    {
        Vector3 _from = from.TransformPoint(0, 0, 0);
        Vector3 _to = to.TransformPoint(0, 0, 0);
        GameObject prefab = null;
        switch (resType)
        {
            case ResourceType.Metal: prefab = MetalPrefab; break;
            case ResourceType.Oil: prefab = OilPrefab; break;
            case ResourceType.Gem: prefab = GemPrefab; break;
            case ResourceType.Experience: prefab = XPPrefab; break;
            case ResourceType.Coin: prefab = CoinPrefab; break;
            case ResourceType.Trophy: prefab = CupPrefab; break;
        }
        StartCoroutine(Collect(_from, _to, prefab, count, eachDelay, delay, sfxName));
    }

    private IEnumerator Collect(Vector3 _from, Vector3 _to, GameObject prefab, int count, float eachDelay, float delay, string sfxName="")
    {

        // Only a positive delay waits; zero or a negative delay starts at once.
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        if (prefab != null)
        {
            for (int i = 0; i < count; i++)
            {
                GameObject go = Instantiate(prefab);
                Transform particleTransform = go.transform;

                particleTransform.position = _from;

                // The start point is jittered by up to startTelorence and the target by up to
                // endTelorence, then the path ends on the exact target; integer Random.Range
                // excludes its max, so 50 gives offsets from -50 to 49, and both jittered points
                // add 1 to z.
                Vector3[] arr =
                {
                    _from + new Vector3(Random.Range(-startTelorence, startTelorence), Random.Range(-startTelorence, startTelorence), 1),
                    _to + new Vector3(Random.Range(-endTelorence, endTelorence), Random.Range(-endTelorence, endTelorence), 1),
                    _to
                };

                particleTransform.DOPath(arr, duration, pathType, PathMode.Sidescroller2D, 1)
                .SetEase(easeType).OnComplete(() =>
                {
                    if (!string.IsNullOrEmpty(sfxName) && SFXManager.instance != null)
                    {
                        SFXManager.instance.PlayInstance(sfxName, SFXType.UI);
                    }
                    // A copy shrinks over 0.5 seconds before it is destroyed, so with count 3,
                    // eachDelay 0.4 and duration 1, the last copy is gone about 0.8 + 1 + 0.5 =
                    // 2.3 seconds after spawning starts.
                    particleTransform.DOScale(0, 0.5f).OnComplete(() =>
                    {
                        Destroy(go);
                    });
                });
                // The wait also follows the last copy, and copies already launched finish their
                // own tweens even if the coroutine stops.
                yield return new WaitForSeconds(eachDelay);
            }

        }



        yield return null;
    }
}
