/*
 * Exposes a tablet scale setting, 0.6 by default, to the inspector.
 */
using UnityEngine;

public class ScaleTabletSmathphone : MonoBehaviour
{
    public float tabletScale = 0.6f;

    void Start()
    {
    }
}
