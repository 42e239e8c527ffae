/*
 * At start, sets the camera's aspect to 1.5 in landscape and 0.75 otherwise, whatever the real
 * screen proportions.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class Aspect : MonoBehaviour
{
    void Start()
    {
        if (Screen.height < Screen.width)
        {
            camera.aspect = 1.5f;
        }
        else
        {
            camera.aspect = 0.75f;
        }
    }
}
