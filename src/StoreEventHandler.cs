/*
 * Empty MonoBehaviour declaring no members, so it adds no behavior.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StoreEventHandler : MonoBehaviour
{
}
