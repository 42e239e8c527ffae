/*
 * Arrow keys raise or lower the attached AudioSource's pitch by one unit per second, clamped
 * between 0.5 and 4. The field itself is clamped, so holding a key never builds up past the
 * limits.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class TestAudio : MonoBehaviour 
{
    float pitch = 0.5f;

	void Update () 
    {
	    if (Input.GetKey(KeyCode.UpArrow))
        {
            pitch += Time.deltaTime;
        }

        if (Input.GetKey(KeyCode.DownArrow))
        {
            pitch -= Time.deltaTime;
        }

        audio.pitch = pitch = Mathf.Clamp(pitch, 0.5f, 4f);
	}
}
