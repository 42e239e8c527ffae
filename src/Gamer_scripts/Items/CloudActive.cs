/*
 * Cloud effect attached above the car, with a 5 s descriptor, max velocity 0.9 and damage. For the
 * main car still racing it raises ActivatePowerUpEffect(1). DestroyEffect raises EndEffect,
 * removes the cloud and, for the main car, raises DeactivatePowerUpEffect(1).
 */
using UnityEngine;

public class CloudActive : PowerUpActive
{
    private Car c;
    public override void InitPowerUp(Car car)
    {
        c = car;
        descriptor = new EffectDescriptor();
        descriptor.time = 5;
        descriptor.maxVel = 0.9f;
        descriptor.damage = true;

        if(car == GM.mainCar && !car.finishedRace)
        {
            if(GM.ActivatePowerUpEffect != null)
                GM.ActivatePowerUpEffect(1);
        }
        else
            descriptor.drift = 0.4f;
        transform.parent = car.transform;
        transform.localEulerAngles = new Vector3(0, 180, 0);
        transform.localPosition = car.transform.up * 0.75f;
    }

    public override void DestroyEffect()
    {
        if (EndEffect != null)
            EndEffect();
        StopAllCoroutines();
        Destroy(gameObject);

        if(c == GM.mainCar && GM.DeactivatePowerUpEffect != null)
            GM.DeactivatePowerUpEffect(1);
    }

    void CompleteDestroyAnimation()
    {

    }
}
