/*
 * Applies a four-second effect that sets drift to 0.01 and counts as damage; the object sits on
 * the car turned 270 degrees about x, and effect index 2 is broadcast at start and end when the
 * car is the main car.
 */
using UnityEngine;

public class IceActive : PowerUpActive
{
    Car c;

    public override void InitPowerUp(Car car)
    {
        c = car;
        descriptor = new EffectDescriptor();
        descriptor.time = 4.0f;
        descriptor.drift = 0.01f;
        descriptor.damage = true;
        if (car == GM.mainCar && !car.finishedRace && GM.ActivatePowerUpEffect != null)
            GM.ActivatePowerUpEffect(2);
        transform.parent = car.transform;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.Euler(new Vector3(270, 0, 0));
    }
    
    public override void DestroyEffect()
    {
        if (EndEffect != null)
            EndEffect();
        StopAllCoroutines();
        Destroy(gameObject);
        if (c == GM.mainCar && GM.DeactivatePowerUpEffect != null)
            GM.DeactivatePowerUpEffect(2);
    }
}
