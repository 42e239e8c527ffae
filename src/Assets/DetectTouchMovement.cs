/*
 * Turns a two-finger touch into pinch and twist readings held in static fields, which callers read
 * after calling Calculate once per frame. Each reading compares the current touches with their
 * previous positions, found as position minus deltaPosition.
 */
using UnityEngine;

public class DetectTouchMovement : MonoBehaviour {

	const float pinchTurnRatio = Mathf.PI / 2;
	const float minTurnAngle = 0.0f;
	const float pinchRatio = 1.0f;
	const float minPinchDistance = 0.0f;
	const float panRatio = 1.0f;
	const float minPanDistance = 0.0f;
	
	public static float turnAngleDelta;
	public static float turnAngle;
	
	public static float pinchDistanceDelta;
	public static float pinchDistance;
	
	public static void Calculate()
	{
		// Every call starts from zero, so a frame without two touches, at least one of them
		// moving, reports no pinch and no turn.
		pinchDistance = pinchDistanceDelta = 0f;
		turnAngle = turnAngleDelta = 0f;
		
		if (Input.touchCount == 2)
		{
			var touchZero = Input.touches[0];
			var touchOne = Input.touches[1];
			
			if (touchZero.phase == TouchPhase.Moved || touchOne.phase == TouchPhase.Moved)
			{
				pinchDistance = Vector2.Distance(touchZero.position, touchOne.position);
				var prevDistance = Vector2.Distance(touchZero.position - touchZero.deltaPosition, touchOne.position - touchOne.deltaPosition);
				pinchDistanceDelta = pinchDistance - prevDistance;
				
				if (Mathf.Abs(pinchDistanceDelta) > minPinchDistance)
				{
					pinchDistanceDelta *= pinchRatio;
				}
				else
				{
					pinchDistance = pinchDistanceDelta = 0;
				}
			
				
				turnAngle = Angle(touchZero.position, touchOne.position);
				var prevTurn = Angle(touchZero.position - touchZero.deltaPosition, touchOne.position - touchOne.deltaPosition);
				// DeltaAngle wraps the change into -180..180, so a line that turns from 350 to 10
				// degrees gives 20, not -340.
				turnAngleDelta = Mathf.DeltaAngle(prevTurn, turnAngle); 
	
				if (Mathf.Abs(turnAngleDelta) > minTurnAngle)
				{
					turnAngleDelta *= pinchTurnRatio;
				}
				else
				{
					turnAngle = turnAngleDelta = 0;
				}
			}
		}
	}
	
	
	
	/// <summary>
	/// The result is the angle of the line from pos1 to pos2, measured from +x. Vector2.Angle alone
	/// gives only 0..180. The cross product's z equals -from.y, so a downward line is mirrored:
	/// (0,-1) gives 90, which becomes 270.
	/// </summary>
	static float Angle(Vector2 pos1, Vector2 pos2) {
		Vector2 from = pos2 - pos1;
		Vector2 to = new Vector2(1,0);
		
		float result = Vector2.Angle( from, to );
		Vector3 cross = Vector3.Cross(from, to);
		
		if (cross.z > 0) {
			result = 360f - result;
		}
		
		return result;
	}
}
