/*
 * Holds the modifiers one power-up applies to a car, where 1 leaves a value unchanged, and keeps
 * the car's own velocity and drift so they can be restored when the effect ends.
 */
using UnityEngine;

public class EffectDescriptor
{
    public float time;
    public bool damage;
    public bool turbo;
    public int coinMultipliter = 1;
    public float maxVel = 1.0f;
    public float force = 1.0f;
    public float drift = 1.0f;

    float backVel;
    float backDrift;

    /// <summary>
    /// Returns the effect's value and keeps the one passed in for RecoverMaxVel, which returns 0 if
    /// this was never called.
    /// </summary>
    public float SetMaxVel(float backVelocity)
    {
        backVel = backVelocity;
        return maxVel;
    }
    
    public float RecoverMaxVel()
    {
        return backVel;
    }

    public float SetDrift(float back)
    {
        backDrift = back;
        return drift;
    }

    public float RecoverDrift()
    {
        return backDrift;
    }
}
