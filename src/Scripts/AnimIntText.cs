/*
 * Counts a TextMesh number from a start value to an end value over a given time. Animate resets
 * the state, enables the component and loops a start clip. Update then shows the interpolated
 * value each frame, and once time runs out it shows the exact end value, disables itself and plays
 * an end clip once.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class AnimIntText : MonoBehaviour {
	
	private float t, totalTime;
	private int delta, s, e;
	
	public AudioClip startAnim, endAnim;
	
	TextMesh text;
	void Awake () {
		text = GetComponent<TextMesh>();
	}
	
	void Update () {
		if(t > totalTime) {
			t = totalTime;
			enabled=false;
			text.text = e.ToString();
			if(audio!=null) {
				audio.Stop();
				if(endAnim!=null) {
					audio.clip = endAnim;
					audio.loop = false;
					audio.Play();
				}
			}
		}
		else {
			// The cast truncates toward zero. For example, s = 0, delta = 100 and t/totalTime =
			// 0.5 show 50.
			text.text = ((int)(s + delta * (t/totalTime))).ToString();
			t += Time.deltaTime;
		}
	}
	
	public void Animate (int start, int end, float time) {
		t = 0;
		totalTime = time;
		s = start;
		e = end;
		delta = end - start;
		enabled=true;
		if(audio!=null && startAnim!=null) {
			audio.Stop();
			audio.clip = startAnim;
			audio.loop = true;
			audio.Play();
		}
	}
}
