/*
 * Empty class, not a MonoBehaviour, declaring no fields or methods.
 */
using UnityEngine;

public class StoreAssets {
}
