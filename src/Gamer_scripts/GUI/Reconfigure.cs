/*
 * Shifts the object once by positionDirection times (0.6666 minus height/width), then removes this
 * component.
 */
using UnityEngine;

public class Reconfigure : MonoBehaviour
{
    public Vector3 positionDirection = Vector3.zero;
    void Awake()
    {
        transform.position += positionDirection * (0.6666f - (float)Screen.height / (float)Screen.width);
        Destroy(this);
    }
}
