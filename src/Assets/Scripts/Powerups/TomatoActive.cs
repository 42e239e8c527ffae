/*
 * Sits on a car for five seconds with maxVel set to 0.9 and damage marked. The racing main car
 * gets effect index 3 broadcast, and any other car, or a main car that has finished, gets drift
 * set to 0.4 instead.
 */
using UnityEngine;

public class TomatoActive : PowerUpActive
{
    Car c;

    public override void InitPowerUp(Car car)
    {
        c = car;
        descriptor = new EffectDescriptor();
        descriptor.time = 5.0f;
        descriptor.maxVel = 0.9f;
        descriptor.damage = true;
        if (car == GM.mainCar && !car.finishedRace)
        {
            if (GM.ActivatePowerUpEffect != null)
                GM.ActivatePowerUpEffect(3);
        }
        else
        {
            descriptor.drift = 0.4f;
        }
        transform.parent = car.transform;
        transform.localEulerAngles = new Vector3(0, 180, 0);
        transform.localPosition = car.transform.up * 0.5f + Vector3.forward * 0.5f;
    }

    public override void DestroyEffect()
    {
        if (EndEffect != null)
            EndEffect();
        StopAllCoroutines();
        // The deactivation broadcast is sent before Destroy here, and DestroyEffectIm repeats
        // exactly the same steps.
        if (c == GM.mainCar && GM.DeactivatePowerUpEffect != null)
            GM.DeactivatePowerUpEffect(3);
        Destroy(gameObject);
    }

    public override void DestroyEffectIm()
    {
        if (EndEffect != null)
            EndEffect();
        StopAllCoroutines();
        if (c == GM.mainCar && GM.DeactivatePowerUpEffect != null)
            GM.DeactivatePowerUpEffect(3);
        Destroy(gameObject);
    }
}
