/*
 * Doubles coin gain for ten seconds: InitPowerUp sets the descriptor's coin multiplier to 2,
 * parents this object at the car's origin and registers it with the car, while DestroyEffect sends
 * the matching effect index 6 deactivation for the main car.
 */
using UnityEngine;

public class DoubleActive : PowerUpActive
{
    Car c;

    public override void InitPowerUp(Car car)
    {
        c = car;
        descriptor = new EffectDescriptor();
        descriptor.time = 10.0f;
        descriptor.coinMultipliter = 2;
        if (car == GM.mainCar && !car.finishedRace && GM.ActivatePowerUpEffect != null)
            GM.ActivatePowerUpEffect(6);
        transform.parent = car.transform;
        transform.localPosition = Vector3.zero;

        car.AddPowerUpEffect(this);
    }

    public override void DestroyEffect()
    {
        if (EndEffect != null)
            EndEffect();
        StopAllCoroutines();
        Destroy(gameObject);
        if (c == GM.mainCar && GM.DeactivatePowerUpEffect != null)
            GM.DeactivatePowerUpEffect(6);
    }
}
