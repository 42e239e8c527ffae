using UnityEngine;

public class Start_offset : MonoBehaviour {
	
	float off;
	public float speed;
	public float tim;
	
	// Use this for initialization
	void Start () {		
		// tim starts as a delay in seconds and becomes an absolute time here.
		tim  = Time.time + tim;
	}
	
	// Update is called once per frame
	void Update () {
		if( Time.time > tim )
		{
			tim = Time.time + .1f;
			
			off += speed;
			if( off > 1 )
			{
				off = 0;
			}
			
			Vector2 offset = new Vector2(0,off);
			
			renderer.material.mainTextureOffset = offset;
		}
	}
}
