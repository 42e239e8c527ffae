/*
 * Shows an ice overlay and particles while the broadcast effect number equals effectIndex:
 * activation plays particles and sound and fades iceBack's alpha up to 0.5, and deactivation fades
 * it back to 0 after a one-second delay, then hides it in EndComplete.
 */
using UnityEngine;

public class PowerUpEffecIce : MonoBehaviour
{
    public int effectIndex;
    public GameObject iceBack;

    void Awake()
    {
        particleSystem.Stop();
        GM.ActivatePowerUpEffect += ActivateEffect;
        GM.DeactivatePowerUpEffect += DeactivateEffect;

        iceBack.SetActive(false);
        Color c = iceBack.renderer.material.color;
        c.a = 0.0f;
        iceBack.renderer.material.color = c;
    }

    void OnDestroy()
    {
        // Unsubscribing keeps the static broadcasts from calling into a destroyed component.
        GM.ActivatePowerUpEffect -= ActivateEffect;
        GM.DeactivatePowerUpEffect -= DeactivateEffect;
    }

    void ActivateEffect(int effect)
    {
        if (effectIndex != effect)
            return;

        particleSystem.Play();
        audio.Play();

        // Stopping a fade-out still in progress keeps its completion callback from hiding the
        // overlay after it has been shown again.
        iTween.Stop(iceBack);
        iceBack.SetActive(true);
        Color c = iceBack.renderer.material.color;
        c.a = 0.0f;
        iceBack.renderer.material.color = c;
        iTween.ColorTo(iceBack, iTween.Hash("a", 0.5f));
    }

    void DeactivateEffect(int effect)
    {
        if (effectIndex != effect)
            return;

        particleSystem.Stop();
        iTween.ColorTo(iceBack, iTween.Hash("a", 0, "delay", 1, "oncomplete", "EndComplete", "oncompletetarget", gameObject));
    }

    void EndComplete()
    {
        iceBack.SetActive(false);
    }
}
