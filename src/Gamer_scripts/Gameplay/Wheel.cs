/*
 * Steers with a fixed on-screen wheel. A press in the lower 40% of the screen starts steering and
 * raises GM.TouchWheel(true), and a release raises it with false. While pressing, the angle from
 * the wheel's screen centre to the touch sets Car.axisHorizontal and a smoothed wheel rotation;
 * when released, the angle rests at 75. The wheel is active only when GM.SetCamera selects index
 * 1.
 */
using UnityEngine;

public class Wheel : MonoBehaviour
{
	public Camera guiCam;
    private Vector2 touchPos;
    private Vector2 screenPos;
    private bool pressing;

    void Awake()
    {
        GM.SetCamera += SetCamera;
    }

	void Start () {
        screenPos = (Vector2)guiCam.WorldToScreenPoint(transform.position);
	}

    void OnDestroy()
    {
        GM.SetCamera -= SetCamera;
    }

	void Update ()
    {
        switch (Mouse.State)
        {
            case Mouse.States.DOWN:
                if (Mouse.GetTouch.currentPos.y < Screen.height * 0.4f)
                {
                    pressing = true;
                    if (GM.TouchWheel != null)
                        GM.TouchWheel(true);
                }
                break;
            case Mouse.States.UP:
                pressing = false;
                if (GM.TouchWheel != null)
                    GM.TouchWheel(false);
                break;
        }

        float angle;
        if (pressing)
        {
            touchPos = Mouse.GetTouch.currentPos;
            Vector2 touchDir = Mouse.GetTouch.currentPos - screenPos;
            // Atan2(x, y) measures from screen up, with positive angles to the right.
            angle = Mathf.Atan2(touchDir.x, touchDir.y) * Mathf.Rad2Deg;
            // Keeps positive angles in 0..165 and negative ones in -165..0.
            angle = angle>0?Mathf.Clamp(angle, -15, 165):Mathf.Clamp(angle, -165, 15);
        }
        else
        {
            angle = 90 - 15;
        }
        
        transform.eulerAngles = new Vector3(0, 0, Mathf.LerpAngle(transform.eulerAngles.z , angle * -1 + (angle > 0 ? 75: -75), 10 * Time.deltaTime));

        // For example, the resting 75 gives 0, 100 gives 1, and -100 gives 3 - 4 = -1.
        Car.axisHorizontal = angle > 0 ? (3 - angle / 25) * -1 : 3 - angle/-25;
	}

    private void SetCamera(int camIndex)
    {
        if (camIndex != 1) gameObject.SetActive(false);
        else gameObject.SetActive(true);
    }
}
