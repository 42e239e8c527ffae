/*
 * Lifts a car for two seconds: the descriptor sets maxVel to 0.1 and marks damage, the object sits
 * 0.2 above the car, effect index 7 is broadcast for the main car, and Update raises the car 2
 * units per second, 4 units over the full time.
 */
using UnityEngine;

public class WaterActive : PowerUpActive
{
    Car c;

    public override void InitPowerUp(Car car)
    {
        c = car;
        descriptor = new EffectDescriptor();
        descriptor.time = 2.0f;
        descriptor.maxVel = 0.1f;
        descriptor.damage = true;
        if (car == GM.mainCar && !car.finishedRace && GM.ActivatePowerUpEffect != null)
            GM.ActivatePowerUpEffect(7);
        transform.parent = car.transform;
        transform.localPosition = Vector3.up * 0.2f;
    }

    void Update()
    {
        c.transform.position += Vector3.up * Time.deltaTime * 2.0f;
    }

    public override void DestroyEffect()
    {
        if (EndEffect != null)
            EndEffect();
        StopAllCoroutines();
        Destroy(gameObject);
        if (c == GM.mainCar && GM.DeactivatePowerUpEffect != null)
            GM.DeactivatePowerUpEffect(7);
    }
}
