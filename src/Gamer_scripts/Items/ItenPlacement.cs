/*
 * Answers GM.RepositionIten by moving the item to a random GM.mainPath point; the integer Range
 * excludes its upper bound.
 */
using System;
using UnityEngine;

public class ItenPlacement : MonoBehaviour
{
    void Awake()
    {
        GM.RepositionIten += RepositionIten;
    }

    void OnDestroy()
    {
        GM.RepositionIten -= RepositionIten;
    }

    void RepositionIten(Iten iten)
    {
        iten.SetPosition(GM.mainPath[UnityEngine.Random.Range(0, GM.mainPath.Length)]);
    }
}
