/*
 * Keeps this object active only while the camera index passed to SetCamera is 0.
 */
using UnityEngine;

public class CamActivation : MonoBehaviour {
		
	// Use this for initialization
	void Awake () {
		GM.SetCamera += SetCamera;
	}

	void OnDestroy () {
		GM.SetCamera -= SetCamera;
	}

	void SetCamera (int camIndex)
	{
		gameObject.SetActive(camIndex==0);
	}

}
