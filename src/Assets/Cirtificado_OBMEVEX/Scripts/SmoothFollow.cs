using UnityEngine;

[AddComponentMenu("Camera-Control/Smooth Follow")]
public class SmoothFollow : MonoBehaviour {
  public Transform target;
  public float distance = 10.0f;
  public float height = 5.0f;
  public float heightDamping = 2.0f;
  public float rotationDamping = 3.0f;
 
  /// <summary>
  /// LateUpdate runs after the target has moved this frame, so the camera follows its final
  /// position.
  /// </summary>
  void LateUpdate () {
    // Early out if we don't have a target
    if (!target)
      return;
 
    // Calculate the current rotation angles
    float wantedRotationAngle = target.eulerAngles.y;
    float wantedHeight = target.position.y + height;
 
    float currentRotationAngle = transform.eulerAngles.y;
    float currentHeight = transform.position.y;
 
    // Damp the rotation around the y-axis
    currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
 
    // Damp the height
    currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
 
    // Convert the angle into a rotation
    Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
    
    // Set the position of the camera on the x-z plane to:
    // distance meters behind the target
    transform.position = target.position;
    // Places the camera distance units behind the damped heading on x-z; the height is replaced
    // just below.
    transform.position -= currentRotation * Vector3.forward * distance;
   
    // Set the height of the camera
    transform.position = new Vector3 (transform.position.x, currentHeight, transform.position.z);
    
    // Always look at the target
	if( TestLevelInst.TypeCamera=="Up" )
	{
    	transform.LookAt (target.root);
	}else
	    transform.LookAt (target);
  }
	
	/// <summary>
	/// Only Back and Up override the Inspector values; any other TypeCamera keeps them.
	/// </summary>
	void Awake() 
	{
		if( TestLevelInst.TypeCamera=="Back" )
		{
			distance = 7.72f;
			height = 2.51f;
			heightDamping = 2.0f;
			rotationDamping= 3.0f;
		}else if( TestLevelInst.TypeCamera=="Up" )
		{
			// Turns the target itself once at load, 45 degrees about its own y axis.
			target.Rotate(0,-45,0,Space.Self);
			distance = 8.62f;
			height = 16.65f;
			heightDamping = 2.0f;
			rotationDamping= 3.0f;			
		}
	}
}
