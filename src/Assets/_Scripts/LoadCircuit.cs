/*
 * Runs the loading screen. Awake hides the button, frees unused assets, clears GM and forces
 * garbage collection. Start cycles zero to three dots after the text every half second. Once level
 * 2 can be loaded, Update shows the button. Any key or click then schedules Load after 0.2 s, and
 * the IsInvoking check keeps repeated presses from scheduling it again.
 */
using UnityEngine;
using System.Collections;

public class LoadCircuit : MonoBehaviour
{
	public GameObject button;
	public TextMesh text;
	
	public static string levelName = "Circuit43";
	
	void Awake()
	{
		button.SetActive(false);
		
		Resources.UnloadUnusedAssets();
		GM.Clean();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();
	}
	
	private string loading;
	private const float NORMAL_ASPECT = 1.5f;
	
	IEnumerator Start()
	{
		loading = text.text;
		int index = 0;
		WaitForSeconds wait = new WaitForSeconds(0.5f);
		while(true)
		{
			yield return wait;
			index++;
			// The index runs 1, 2, 3, 0 in a loop, giving the four frames of the dot animation.
			if(index > 3) 
			{
				index = 0;
			}
			switch(index)
			{
			case 0:
				text.text = loading;
				break;
			case 1:
				text.text = loading + ".";
				break;
			case 2:
				text.text = loading + "..";
				break;
			case 3:
				text.text = loading + "...";
				break;
			}
		}
	}
	
	void Update()
	{
		if(Application.CanStreamedLevelBeLoaded(2))
		{
			if(Input.anyKeyDown || Input.GetMouseButtonDown(0))
			{
				if(!IsInvoking("Load"))
				{
					Invoke("Load", 0.2f);
					iTween.PunchScale(button, iTween.Hash("amount", Vector3.one, "time", 0.2f));
				}
			}
			if(!button.activeSelf)
			{
				button.SetActive(true);
			}
		}
	}
	
	private void Load()
	{
		Application.LoadLevel(levelName);
	}
}
