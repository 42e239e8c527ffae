using UnityEngine;

public class water_offset : MonoBehaviour {
	
	float off;
	float tim;
	// Use this for initialization
	void Start () {
		tim = Time.time + .1f;
	}
	
	// Update is called once per frame
	void Update () {
		if( Time.time > tim )
		{
			tim = Time.time + .1f;
			
			// Steps 0.025 every 0.1 s, so one cycle takes about 4 seconds.
			off += 0.025f;
			if( off > 1 )
			{
				off = 0;
			}
			
			Vector2 offset = new Vector2(off,off);
			
			renderer.material.mainTextureOffset = offset;
		}
	}
}
