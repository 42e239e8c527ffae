/*
 * Anchor effect: placed at the car, turned opposite its heading and hinged to its rigidbody, with
 * a descriptor of 5 s, max velocity 0.5 and damage. DestroyEffect raises EndEffect and removes the
 * anchor.
 */
using UnityEngine;

public class AnchorActive : PowerUpActive
{
    public override void InitPowerUp(Car car)
    {
        transform.position = car.transform.position;
        Vector3 ang = transform.eulerAngles;
        ang.y = car.transform.eulerAngles.y + 180;
        transform.eulerAngles = ang;
        hingeJoint.connectedBody = car.rigidbody;
        descriptor = new EffectDescriptor();
        descriptor.time = 5;
        descriptor.maxVel = 0.5f;
        descriptor.damage = true;
    }

    public override void DestroyEffect()
    {
        if (EndEffect != null)
            EndEffect();
        StopAllCoroutines();
        Destroy(gameObject);
    }

    private void CompleteDestroyAnimation()
    {
        Debug.Log("Destroy HHHHH");
    }
}
