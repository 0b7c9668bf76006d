/*
 * Awake stores this object's Camera in a static field; the last to wake wins.
 */
using UnityEngine;

public class MainCameraSingleton : MonoBehaviour
{
    public static Camera instance;

    private void Awake()
    {
        instance = GetComponent<Camera>();
    }
}
