/*
 * Bubble effect: a 2 s descriptor capping velocity at 0.2, with damage, parented just above the
 * car. For the main car still racing it raises ActivatePowerUpEffect(8); DestroyEffect raises
 * EndEffect, removes the bubble and, for the main car, raises DeactivatePowerUpEffect(8).
 */
using UnityEngine;

public class BubbleActive : PowerUpActive
{
    private Car c;
    public override void InitPowerUp(Car car)
    {
        c = car;
        descriptor = new EffectDescriptor();
        descriptor.time = 2;
        descriptor.maxVel = 0.2f;
        descriptor.damage = true;

        if (car == GM.mainCar && !car.finishedRace && GM.ActivatePowerUpEffect != null)
            GM.ActivatePowerUpEffect(8);

        transform.parent = car.transform;
        transform.localPosition = Vector3.up * 0.2f;
    }

    public override void DestroyEffect()
    {
        if (EndEffect != null)
            EndEffect();
        StopAllCoroutines();
        Destroy(gameObject);

        if(c == GM.mainCar && GM.DeactivatePowerUpEffect != null)
            GM.DeactivatePowerUpEffect(8);
    }
}
