/*
 * Drives looping engine sounds from pos, scaled by the global effects volume. The motor gets
 * louder and its pitch rises from 0.4 to about 1.3 as pos goes from 0 to 1.4. The desc loop fades
 * from 0.75 to silence as pos goes from 0.2 to 0.4.
 */
using UnityEngine;
using System.Collections;

public class TestAudioCar : MonoBehaviour
{
    public float pos = 0;

    public AudioSource motor;
    public AudioSource desc;
    public AudioSource acc;
    public AudioSource dacc;

    float maxSpeed = 0;

    /// <summary>
    /// Each clip starts at a random point in its length.
    /// </summary>
    void Awake()
    {
        motor.time = Random.Range(0, motor.clip.length);
        desc.time = Random.Range(0, desc.clip.length);
        acc.time = Random.Range(0, acc.clip.length);
    }

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        desc.Play();
        motor.Play();
    }

    void Update()
    {
        desc.volume = (1 - QuadEaseInOut(Mathf.Clamp(pos - 0.2f, 0, 0.2f), 0, 1, 0.2f)) * 0.75f * SoundEffectsStatic.Volume;

        motor.volume = QuadEaseInOut(Mathf.Clamp(pos, 0, 1.4f), 0, 1, 1.4f) * SoundEffectsStatic.Volume;
        motor.pitch = QuadEaseInOut(Mathf.Clamp(pos, 0, 1.4f), 0.4f, 1, 1.8f);
    }

    /// <summary>
    /// Eases from b at t=0 to b+c at t=d, slow at both ends. For example, t=0.1 and d=0.2 give b +
    /// c/2.
    /// </summary>
    public static float QuadEaseInOut(float t, float b, float c, float d)
    {
        if ((t /= d * 0.5f) < 1)
        {
            return c * 0.5f * t * t + b;
        }
        float val = -c * 0.5f;
        float temp = --t;
        return val * ((temp) * (t - 2) - 1) + b;
    }

    /// <summary>
    /// Halves d. Up to that half it returns the ease, and beyond it returns c minus the ease of
    /// t-0.5.
    /// </summary>
    public static float CosEase(float t, float b, float c, float d)
    {
        d *= 0.5f;
        if (t > d)
        {
            return c - QuadEaseInOut(t - 0.5f, b, c, d);
        }
        else
        {
            return QuadEaseInOut(t, b, c, d);
        }
    }
}
