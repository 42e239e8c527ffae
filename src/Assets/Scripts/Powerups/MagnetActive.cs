/*
 * Pulls coins toward the main car for ten seconds. InitPowerUp throws the object away for any
 * other car, otherwise it builds the descriptor, broadcasts effect index 4 and hands itself to the
 * car. Update then keeps this object on the car, and OnTriggerStay drags coin objects inside its
 * trigger toward its centre.
 */
using UnityEngine;

public class MagnetActive : PowerUpActive
{
    Transform target;
    Car c;

    public override void InitPowerUp(Car car)
    {
        // Destroy only takes effect at the end of the frame, so the return is what stops the rest
        // of the setup.
        if (car != GM.mainCar)
        {
            Destroy(gameObject);
            return;
        }

        c = car;
        if (GM.ActivatePowerUpEffect != null)
            GM.ActivatePowerUpEffect(4);
        descriptor = new EffectDescriptor();
        descriptor.time = 10.0f;
        if (car == GM.mainCar && !car.finishedRace && GM.ActivatePowerUpEffect != null)
            GM.ActivatePowerUpEffect(4);
        target = car.transform;
        c.AddPowerUpEffect(this);
    }

    public override void DestroyEffect()
    {
        if (EndEffect != null)
            EndEffect();
        StopAllCoroutines();
        Destroy(gameObject);
        if (c == GM.mainCar && GM.DeactivatePowerUpEffect != null)
            GM.DeactivatePowerUpEffect(4);
    }

    void OnTriggerStay(Collider other)
    {
        if (other.name.Equals("Coin") || other.name.Equals("Coin(Clone)"))
        {
            Transform t = other.transform;
            Vector3 dir = transform.position - t.position;
            Vector3 pos = t.position;

            // Speed toward the centre is (2.25 - distance) * 5 units per second: a coin 1 unit
            // away moves at 6.25, one at 2.25 stops, and one farther out is pushed away.
            pos += dir.normalized * (2.25f - dir.magnitude) * Time.deltaTime * 5f;

            t.position = pos;
        }
    }

    void Update()
    {
        if (target != null)
        {
            transform.position = target.position;
            transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, Time.deltaTime);
        }
        // Each child shrinks at a random rate between -0.5 and 2 per second and resets to full
        // size below 0.1; rim power follows as (1 - scale) * 2, e.g. 1.0 at scale 0.5.
        foreach (Transform c in transform)
        {
            if (c.localScale.x < 0.1f)
                c.localScale = Vector3.one;
            c.localScale -= Vector3.one * Time.deltaTime * Random.Range(-0.5f, 2.0f);
            c.renderer.material.SetFloat("_RimPower", (1 - c.localScale.x)*2.0f);
        }
    }
}
