/*
 * Gives the car a two-second turbo: Awake builds a descriptor on this object's own PowerUpActive,
 * and Release passes that component to the parent's Car, doing nothing if no Car was found.
 */
using UnityEngine;

public class TurboPUUser : PowerUpUser
{
    PowerUpActive ac;
    Car c;

    void Awake()
    {
        ac = GetComponent<PowerUpActive>();
        EffectDescriptor ed = new EffectDescriptor();
        ed.time = 2.0f;
        ed.turbo = true;
        ac.descriptor = ed;
    }

    protected override void Attach(Transform parent, Vector3 offset)
    {
        c = parent.GetComponent<Car>();
    }

    public override void Release()
    {
        if (c == null)
            return;
        c.AddPowerUpEffect(ac);
    }
}
