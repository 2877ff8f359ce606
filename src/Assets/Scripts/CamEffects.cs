/*
 * Keeps a static reference to the Camera on its object, set in Start.
 */
using UnityEngine;

public class CamEffects : MonoBehaviour
{
    public static Camera currentCamera;

    void Start()
    {
        currentCamera = GetComponent<Camera>();
    }
}
