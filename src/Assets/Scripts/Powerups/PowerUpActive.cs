/*
 * Base for timed power-up effects: InitPowerUp sets the descriptor, StartEffect stores the end
 * callback and starts a countdown of descriptor.time seconds, and DestroyEffect runs the callback,
 * stops coroutines and destroys the object.
 */
using UnityEngine;
using System.Collections;

public class PowerUpActive : MonoBehaviour
{
    public System.Action EndEffect;
    public EffectDescriptor descriptor;

    public virtual void InitPowerUp(Car car)
    {
        descriptor = new EffectDescriptor();
    }

    public virtual void StartEffect(System.Action endEffect)
    {
        // The coroutine reads descriptor.time as soon as it starts, so the descriptor must be set
        // before this is called.
        StartCoroutine(Countdown());
        EndEffect = endEffect;
    }

    IEnumerator Countdown()
    {
        yield return new WaitForSeconds(descriptor.time);
        DestroyEffect();
    }

    public virtual void DestroyEffect()
    {
        if (EndEffect != null)
            EndEffect();
        StopAllCoroutines();
        Destroy(gameObject);
    }

    public virtual void DestroyEffectIm()
    {
        DestroyEffect();
    }
}
