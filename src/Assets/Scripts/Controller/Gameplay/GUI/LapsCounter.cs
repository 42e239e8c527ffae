/*
 * Writes "/" followed by GM.laps once, at start.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class LapsCounter : MonoBehaviour {

	private TextMesh text ;
	
	void Awake () {
		text = GetComponent<TextMesh>();
	}
	
	
	
	void Start () {
        text.text = "/" + GM.laps;
	}
}
