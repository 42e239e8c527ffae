/*
 * A floating touch wheel that appears where a press begins, fades in and records which screen half
 * was touched. While pressing, the direction from its centre to the touch is sent through
 * GM.SetWheelRotation, which sets the angle the wheel turns toward. Without a touch, the
 * Horizontal and Vertical axes drive it past a 0.05 dead zone. The wheel is active only for camera
 * index 0, hides on pause, returns on continue and stops updating at race end.
 */
using UnityEngine;

public class WheelRound : MonoBehaviour
{
    public Camera guiCam;
    private Vector2 screenPos;

    private bool pressing;

    private float angle;
    /// <summary>
    /// Offset, in interface-camera world units, between the touch point and the wheel centre.
    /// </summary>
    private float distance = .75f;

    void Awake()
    {
        GM.SetCamera += SetCamera;
        GM.SetWheelRotation += SetWheelRotation;
        GM.EndRace += EndRace;
        GM.Pause += OnPause;
        GM.Continue += OnContinue;
    }

    void OnDestroy()
    {
        GM.SetCamera -= SetCamera;
        GM.SetWheelRotation -= SetWheelRotation;
        GM.EndRace -= EndRace;
        GM.Pause -= OnPause;
        GM.Continue -= OnContinue;
    }

    void Start()
    {
        screenPos = (Vector2)guiCam.WorldToScreenPoint(transform.position);
        Color color = renderer.material.color;
        color.a = 0;
        renderer.material.color = color;
    }

    void Update()
    {        
        switch (Mouse.State)
        {
            case Mouse.States.DOWN:
                // Ignores a DOWN state unless the primary mouse button is actually held.
                if (!Input.GetMouseButton(0))
                    break;

                pressing = true;
                Vector3 dir = GM.mainCar.transform.forward;
                // Projects the car's ground heading (x, z) onto the screen plane as (x, y).
                dir = new Vector3(dir.x, dir.z, 0);

                // No null check is needed, because this component's own Awake subscription keeps
                // the delegate set.
                GM.SetWheelRotation(dir);

                // Puts the centre 0.75 units behind the touch along the heading, so the touch
                // starts on the rim in the car's current direction and steering begins without a
                // jump.
                transform.position = guiCam.ScreenToWorldPoint(new Vector3(Mouse.GetTouch.currentPos.x, Mouse.GetTouch.currentPos.y, 9)) - dir * distance;
                // Caches the new centre in screen space for the per-frame direction below.
                screenPos = (Vector2)guiCam.WorldToScreenPoint(transform.position);
                iTween.ColorTo(this.gameObject, iTween.Hash("a", 0.75f, "time", 0.1f));
                if(GM.TouchWheel != null)
                    GM.TouchWheel(true);

                // True when the touch began on the right half of the screen.
                GM.lastTouchSide = Mouse.GetTouch.currentPos.x > Screen.width*0.5f;
                break;
            case Mouse.States.UP:
                EndPress();
                    break;
        }

        // Catches a release that the Mouse state did not report as UP.
        if(pressing && !Input.GetMouseButton(0))
            EndPress();

        if (pressing)
            GM.SetWheelRotation(Vector3.Normalize(Mouse.GetTouch.currentPos - screenPos));
        else
        {
            float horz = Input.GetAxis("Horizontal"), vert = Input.GetAxis("Vertical");

            if (Mathf.Abs(horz) > 0.05f || Mathf.Abs(vert) > 0.05f)
            {
                if(GM.TouchWheel != null)
                    GM.TouchWheel(true);
                GM.SetWheelRotation(Vector3.Normalize(new Vector2(horz, vert)));
            }
            else
            if(GM.TouchWheel != null)
                GM.TouchWheel(false);
        }

        // Turns the wheel smoothly toward the latest angle; the minus sign converts
        // clockwise-positive into Unity's z rotation.
        transform.eulerAngles = new Vector3(0, 0, Mathf.LerpAngle(transform.eulerAngles.z, angle * -1, 10 * Time.deltaTime));     
    }

    void EndPress()
    {
        pressing = false;
        iTween.ColorTo(this.gameObject, iTween.Hash("a", 0, "time", 0.25f));
        if(GM.TouchWheel != null)
            GM.TouchWheel(false);
    }

    private void SetWheelRotation(Vector3 dir)
    {
        // Angle from screen up, clockwise positive: (1, 0) gives 90 and (0, -1) gives 180.
        angle = Mathf.Atan2(dir.x, dir.y) * Mathf.Rad2Deg;
    }

    private void SetCamera(int camIndex)
    {
        if (camIndex != 0) gameObject.SetActive(false);
        else gameObject.SetActive(true);
    }

    private void EndRace()
    {
        // Disabling stops Update, so later touches are ignored while the wheel fades out.
        enabled = false;

        iTween.ColorTo(this.gameObject, iTween.Hash("a", 0, "time", 0.25f));
        pressing = false;
    }

    private void OnPause()
    {
        EndPress();
        this.gameObject.SetActive(false);
    }

    private void OnContinue()
    {
        this.gameObject.SetActive(true);
    }
}
