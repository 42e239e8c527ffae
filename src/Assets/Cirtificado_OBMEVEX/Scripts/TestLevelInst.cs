/*
 * Runs a two-step menu in any scene other than TestScene: the first pair of buttons stores the
 * track-or-plane choice in static IsPist, the second stores "Back" or "Up" in static TypeCamera
 * and loads TestScene. There, Awake activates Pist or Floor and SmoothFollow reads TypeCamera.
 * Statics keep both choices across the level load.
 */
using UnityEngine;

public class TestLevelInst : MonoBehaviour {

	public GameObject Floor;
	public GameObject Pist;
	public static string TypeCamera;
	public static bool IsPist;
	bool SelectCamera;
	
	void Awake() 
	{
		if( Application.loadedLevelName=="TestScene" )
		{
			if( IsPist )
			{
				Pist.SetActive(true);
			}else
			{
				Floor.SetActive(true);
			}
		}else
		{
			// Clears a choice left from an earlier TestScene visit.
			IsPist = false;
		}
	}
	
	void OnGUI()
	{
		if( Application.loadedLevelName!="TestScene" )
		{
			if( !SelectCamera )
			{
				if( GUI.Button(new Rect(Screen.width/2f-60,Screen.height/4f-15,120,30),"Pist") )
				{
					IsPist = true;
					SelectCamera = true;
				}
				
				if( GUI.Button(new Rect(Screen.width/2f-60,Screen.height/1.4f-15,120,30),"Plane") )
				{
					IsPist = false;
					SelectCamera = true;
				}
			}else
			{
				if( GUI.Button(new Rect(Screen.width/2f-60,Screen.height/4f-15,120,30),"Back Camera") )
				{
					TypeCamera = "Back";
					Application.LoadLevel("TestScene");
				}
				
				if( GUI.Button(new Rect(Screen.width/2f-60,Screen.height/1.4f-15,120,30),"Up Camera") )
				{
					TypeCamera = "Up";
					Application.LoadLevel("TestScene");			
				}
			}
		}
	}
}
