/*
 * Gives every object in a passed array the same local scale.
 */
using UnityEngine;

public class CarScaler : MonoBehaviour
{
    public Vector3 scale = Vector3.one;

    public void scaleObjects(GameObject[] inObjects)
    {
        foreach (GameObject obj in inObjects)
            obj.transform.localScale = scale;
    }
}
