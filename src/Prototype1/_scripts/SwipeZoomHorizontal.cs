/*
 * Lays out the children of fatherObj as a horizontal strip scrolled by the SwipeControl on the
 * same object, fading items toward the sides and enlarging those near the centre. Reset must run
 * first: it gathers the children, records their base positions and scales, and configures and
 * starts the SwipeControl. Update then places every item from smoothValue each frame, and the
 * accessors read the selected index from SwipeControl.currentValue.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(SwipeControl))]
public class SwipeZoomHorizontal : MonoBehaviour {
	
//private variables
	private SwipeControl swipeCtrl;
	
//-----------------
//public variables
	public Transform fatherObj;
	public float dist = 15;
	private float xDist;
	public float maxViewDist = 4;
	public float startFadeDist = 2;
	public float xDistFactor;
	
	public float ajusteX, ajusteY, ajusteZ, zoomXAdjust;

//-----------------
	
//private variables
	//lists
	private List<Transform> objs = new List<Transform>();
	private List<Transform> beg = new List<Transform>(), end = new List<Transform>();
	private List<Vector3> scales = new List<Vector3>(), positions = new List<Vector3>();
	
	//other
	private bool started;

//public variables
	
	[HideInInspector]
	public bool stop;
	
	public string collection = string.Empty;

	private float swipeSmoothFactor = 1f;


void Awake()
{
	if(fatherObj == null)
	{
		// Without fatherObj, the component removes itself.
		Destroy(this); return;
	}

	swipeCtrl = gameObject.GetComponent<SwipeControl>();

}

public void Clear()
{
	foreach(Transform obj in fatherObj)
	{
		// Destroy takes effect at the end of the frame, so a Reset in the same frame would still
		// find these children.
		Destroy(obj.gameObject);
	}
	
	objs.Clear();
	beg.Clear(); end.Clear();
	scales.Clear(); positions.Clear();
}

public void Reset()
{
	objs.Clear();
	beg.Clear(); end.Clear();
	scales.Clear(); positions.Clear();
	
	for(int i = 0; i < fatherObj.childCount; i++)
	{
		objs.Add(fatherObj.GetChild(i));
	}
	

	swipeCtrl.maxValue = objs.Count;
	// A screen 600 pixels high with dist 15 gives a partWidth of 40, so 40 pixels of drag move one
	// item.
	swipeCtrl.partWidth = Screen.height / dist;
	swipeCtrl.Setup();

	xDist = objs.Count * dist;
	
	// The spacing between items is xDist times this factor, which comes to dist / 2 for any count:
	// 4 items with dist 15 give 60 × 0.125 = 7.5.
	swipeSmoothFactor = 0.5f / swipeCtrl.maxValue;
	
	foreach(Transform obj in objs){
		scales.Add(obj.localScale * 0.15f);
		positions.Add(obj.localPosition);
	}
	
	started = true;
}

public void Update()
{

	if(stop) return;

	for(int i = 0; i < objs.Count; i++)
	{
		
		Transform obj = objs[i];

		float xPos = positions[i].x + ajusteX;

		xPos += i * (xDist * swipeSmoothFactor);
		xPos -= swipeCtrl.smoothValue * swipeSmoothFactor * xDist;

		obj.localPosition = new Vector3(xPos, positions[i].y + ajusteY, positions[i].z + ajusteZ);


		Color color = obj.renderer.material.color;

		// Alpha falls linearly from 1 at startFadeDist to 0 at maxViewDist on either side; with
		// values of 2 and 4, an xPos of 3 or -3 gives 0.5.
		if(xPos > (startFadeDist) ) color.a = 1 - (startFadeDist - xPos) / (startFadeDist - maxViewDist);
		else if(xPos < (-startFadeDist) ) color.a = 1 - (startFadeDist + xPos) / (startFadeDist - maxViewDist);
		else color.a = 1f;

		obj.renderer.material.color = color;


		// World x is used, so scaling follows where the item sits in the scene; scaleFactor is 3
		// at the adjusted centre, 2 at 2 units away and 1 from 4 units out.
		float centerDist = Mathf.Abs(obj.position.x - ajusteX - zoomXAdjust);
		float scaleFactor = 3f - centerDist / 2;
		
		if(scaleFactor < 1f) 
		{
			scaleFactor = 1f;
		}
		
		Vector3 scale;
		scale.x = scales[i].x * scaleFactor;
		scale.y = scales[i].y * scaleFactor;
		scale.z = 1f;
		
		
		obj.localScale = scale;
	}
}

public Transform getCurrent
{
	
	get{
		// Returns null until Reset has run.
		if(started)
			return objs[swipeCtrl.currentValue];

		return null;
		}
}

public Transform getInSuper(int index)
{
    if (started)
        return objs[swipeCtrl.currentValue + index];

    return null;
}

public int Current
{
	get{
		if(swipeCtrl == null) return 0;
		return swipeCtrl.currentValue;
	}
	set{
		if(swipeCtrl == null) return;
		swipeCtrl.currentValue = value;
	}
}

public float getSmooth
{
	get{
		return swipeCtrl.smoothValue;
	}
}

public List<Transform> getObjs
{
	get{
		return objs;
	}
}
}
