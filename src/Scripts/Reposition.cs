using UnityEngine;

public class Reposition : MonoBehaviour {
	
	public Transform[] pos;
	public GameObject[] cam;
	public WheelCollider[] backWheels;
	public Collider left;
	public Collider right;
	private Vector2 wheelOPos;
	public Camera guiCam;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// Mouse.Instance gets its per-frame Update from this component.
		Mouse.Instance.Update();
	}
}
