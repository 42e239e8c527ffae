/*
 * Plays a particle system, and a sound when playSound is set, while the broadcast effect number
 * equals effectIndex; it subscribes in Awake and unsubscribes in OnDestroy so destroyed instances
 * stop receiving broadcasts.
 */
using UnityEngine;

public class PowerUpEffectGUI : MonoBehaviour
{
    public int effectIndex;
    public bool playSound;

    void Awake()
    {
        particleSystem.Stop();
        GM.ActivatePowerUpEffect += ActivateEffect;
        GM.DeactivatePowerUpEffect += DeactivateEffect;
    }

    void OnDestroy()
    {
        GM.ActivatePowerUpEffect -= ActivateEffect;
        GM.DeactivatePowerUpEffect -= DeactivateEffect;
    }

    void ActivateEffect(int effect)
    {
        if (effectIndex != effect)
            return;

        particleSystem.Play();
        if(playSound)
            audio.Play();
    }

    void DeactivateEffect(int effect)
    {
        if (effectIndex != effect)
            return;

        particleSystem.Stop();
    }
}
