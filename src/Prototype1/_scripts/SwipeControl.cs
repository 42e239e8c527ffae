/*
 * Turns a drag that starts over mouseColl into a position along a list. smoothValue follows the
 * pointer as a fractional index, and currentValue holds the whole index it settles on, from 0 to
 * maxValue. Setup must run after partWidth and maxValue are set. Pointer state comes from the
 * static Mouse class; while no drag is under way, smoothValue eases toward currentValue each
 * frame.
 */
using UnityEngine;

public class SwipeControl : MonoBehaviour
{
public delegate void OnSetupComplete();
public event OnSetupComplete onSetupComplete;

//private variables
private float partFactor = 1.0f;
private float smoothDragOffset = 0.2f;

private float[] prevSmoothValue = new float[5];

//---------------
//public variables
	public bool clik;
	public bool smoothClick;

	public float maxSpeed = 20;

	[HideInInspector]
	public float partWidth;
	public bool horizontal = true;
	public int startValue;

//data storage
	[HideInInspector]
	public int currentValue;
	[HideInInspector]
	public int maxValue;
//---------------

	public Collider mouseColl;

//---------------
//private variables

	private Matrix4x4 matrix;

	private bool touched;
	private bool mouseStartArea;

	//smooth push
	public float smoothValue;
	private float smoothStartPos;
	private float lastSmoothValue;
	private float realtimeStamp;
	private float xVelocity;

	private Vector3 pos;

	private Vector2 tPos;

//---------------
	[HideInInspector]
	public bool started;
//---------------

void Awake()
{
	started = false;
}

public void Setup()
{
	// One partWidth of pointer travel moves one index; with partWidth 40, dragging 80 pixels
	// shifts smoothValue by 2.
	partFactor = 1.0f / partWidth;
	// smoothValue takes the old currentValue before startValue is applied, so it eases from there
	// toward startValue.
	smoothValue = currentValue;
	currentValue = startValue;

	matrix = Matrix4x4.identity;
	
	if(onSetupComplete != null)
		onSetupComplete();

	started = true;
}

float GetAvgValue(float[] arr)
{
	float sum = 0;
	for(int i = 0; i < arr.Length; i++) sum += arr[i];
	return sum / arr.Length;
}

void FillArrayWithValue(float[] arr, float val)
{
	for(int i =0; i < arr.Length; i++)
		arr[i] = val;
}

void Update()
{

	touched = false;

	//INPUT
	if(Mouse.State > Mouse.States.None)
	{
		// Y is flipped so the origin is at the top-left of the screen; with the identity matrix,
		// tPos equals these x and y.
		pos = new Vector3(Input.mousePosition[0], Screen.height - Input.mousePosition[1], 0);
		tPos = matrix.inverse.MultiplyPoint3x4(pos);
		
		if(Mouse.State == Mouse.States.Down)
		{
			if(Mouse.hasCollided(mouseColl))
			{
				mouseStartArea = true;
			}	
		}
		
		
		if(mouseStartArea)
		{
			touched = true;
			//set start mouse potition
			if(Mouse.State == Mouse.States.Down)
			{
				if(horizontal){
					// The start offset makes smoothValue equal its current value at the moment of
					// the press, so grabbing causes no jump.
					smoothStartPos = smoothValue + tPos.x * partFactor;
				}
				else{
					
					smoothStartPos = smoothValue + tPos.y * partFactor;
				}
				
				FillArrayWithValue(prevSmoothValue, smoothValue);

			}
			
			//mouse fallow
			
			if(horizontal){
				smoothValue = smoothStartPos - tPos.x * partFactor;
			}
			else{
				
				smoothValue = smoothStartPos - tPos.y * partFactor;
			}
			
			// Dragging may overshoot either end by at most 0.12 of an index.
			if(smoothValue < -0.12f)
			{
				smoothValue = -0.12f;
			}
			else if(smoothValue > maxValue + 0.12f)
			{
				smoothValue = maxValue + 0.12f;
			}
			
			
			//snap if close on mouse up
			if(Mouse.State == Mouse.States.Up)
			{
				// Less than 20 pixels of travel counts as a tap, which moves forward one item when
				// clik or smoothClick is set.
				if(Mouse.GetTouch.distPosMag < 20)
				{
					if(clik || smoothClick)
					{
						currentValue ++;
					}
				}
				else
				{
					// The release is projected one step ahead by adding the gap to the average of
					// the last five samples; currentValue 2, smoothValue 2.6 and average 2.4 give
					// 2.8, which is 0.8 away, so currentValue becomes 3 and xVelocity 0.2.
					if(currentValue - (smoothValue + (smoothValue - GetAvgValue(prevSmoothValue))) > smoothDragOffset
					   || currentValue - (smoothValue + (smoothValue - GetAvgValue(prevSmoothValue))) < -smoothDragOffset)  
					{
						currentValue = 
							(int)Mathf.Round( smoothValue+(smoothValue - GetAvgValue(prevSmoothValue)) );
						
						xVelocity = (smoothValue - GetAvgValue(prevSmoothValue));
					}
					
				}
					
				mouseStartArea = false;
			}
			
			if(currentValue > maxValue)
				currentValue = maxValue;
			else if(currentValue < 0)
				currentValue = 0;
			
			// Shifts the history so that index 0 holds the newest sample and the oldest drops off.
			for(int i = prevSmoothValue.Length - 1; i > 0; i--)
			{
				prevSmoothValue[i] = prevSmoothValue[i - 1];
			}
			
			prevSmoothValue[0] = smoothValue;
			
		}
	}
	
	//friction
	if(!touched)
	{
		// Elapsed real time is used, so the easing ignores Time.timeScale; realtimeStamp is
		// renewed every frame, so the step is one frame even right after a drag.
		smoothValue = Mathf.SmoothDamp(smoothValue, currentValue, ref xVelocity, 0.3f,maxSpeed, Time.realtimeSinceStartup - realtimeStamp);
		
	}
	
	realtimeStamp = Time.realtimeSinceStartup;
}


public void resetSmoothValue()
{
	// Snaps smoothValue to currentValue with no easing and refills the history, so the next
	// release sees no motion.
	smoothValue = currentValue;
	realtimeStamp = Time.realtimeSinceStartup;

	for(int i = 0; i < prevSmoothValue.Length; i++) prevSmoothValue[i] = smoothValue;

}
}
