/*
 * Orbits this camera around target using touch. OnEnable takes the orbit radius from the
 * target-to-Element distance, tweens the camera to a fixed pose and lets FixedUpdate act only
 * after half a second. One finger turns the orbit angles and two or more fingers pinch to zoom. If
 * any touch's ray hits a collider, that whole step is skipped. The camera then eases toward a
 * point at that distance behind the rotation.
 */
using UnityEngine;

public class RotateCameraVehicle : MonoBehaviour
{

	public Transform target;
	public Transform Element;

	public float CameraSpeed = 25f;

	float distance;
	float xSpeed = 75f;
	float ySpeed = 25f;

	public int yMinLimit;
	public int yMaxLimit = 80;

	float minDistance = 1.5f;
	float maxDistance = 4f;

	float x;
	float y;

    public Camera RayCamera;
    RaycastHit Hit;
    Ray _Ray;

    bool EnableScript;

	void OnEnable ()
	{
		distance = Vector3.Distance(target.position,Element.position);

		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;

		iTween.MoveTo(gameObject,iTween.Hash("position",new Vector3(190.7f, -18.5f, 4.2f),"time",0.5f));
		iTween.RotateTo(gameObject,iTween.Hash("rotation",new Vector3(2.6f, 262.9f, 0f),"time",0.5f));

		// EnableScript stays false until the 0.5 s tweens finish, so FixedUpdate does not fight
		// them.
		Invoke("RealEnable",0.5f);
	}

	void OnDisable(){
		EnableScript = false;
	}

	void RealEnable(){
		EnableScript = true;
	}
	
	void FixedUpdate ()
	{
		if (target && Element && EnableScript)
		{
            if (Input.touchCount > 0)
            {

                if (Input.touchCount == 1)
                {
                    _Ray = RayCamera.ScreenPointToRay(Input.GetTouch(0).position);

                    if (Physics.Raycast(_Ray, out Hit, 100))
                        if (Hit.collider != null)
                            return;

                    // A 10-pixel horizontal drag adds 10 * 75 * 0.01 = 7.5 degrees of yaw.
                    x += Input.GetTouch(0).deltaPosition.x * xSpeed * 0.01f;
                    y -= Input.GetTouch(0).deltaPosition.y * ySpeed * 0.01f;


                }
                else
                {
                    foreach (Touch t in Input.touches)
                    {
                        _Ray = RayCamera.ScreenPointToRay(t.position);

                        if (Physics.Raycast(_Ray, out Hit, 100))
                            if (Hit.collider != null)
                                return;
                    }

                    ZoomCamera();
                }
            }


			y = ClampAngle(y, yMinLimit, yMaxLimit);
			Quaternion rotation = Quaternion.Euler(y, x, 0);
			Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
			Vector3 position = rotation * negDistance + target.position;
			// The Lerp eases the camera toward the orbit point, and the extra 0.1 along
			// transform.right shifts it sideways on every step.
			transform.position = Vector3.Lerp(transform.position,position,Time.deltaTime*CameraSpeed) + transform.right*0.1f;
			transform.rotation = rotation;
		}
	}

    void ZoomCamera()
    {

        DetectTouchMovement.Calculate();

        if (Mathf.Abs(DetectTouchMovement.pinchDistanceDelta) > 0f)
        {
            // The zoom change scales with the current distance, and the result is then clamped to
            // the range 1.5 to 4.
            distance += DetectTouchMovement.pinchDistanceDelta * distance * .025f;
        }

        distance = Mathf.Clamp(distance, minDistance, maxDistance);

    }


	void OnDrawGizmos (){
		if (target && Element)
			Debug.DrawLine(target.position,Element.position);
	}


	static float ClampAngle(float angle, float min, float max) {
		// This wraps by at most one turn before clamping to yMinLimit..yMaxLimit, so 370 becomes
		// 10.
		if (angle < -360) angle += 360;
		if (angle > 360) angle -= 360;
		return Mathf.Clamp(angle, min, max);
	}

    void OnGUI(){
    }
}
