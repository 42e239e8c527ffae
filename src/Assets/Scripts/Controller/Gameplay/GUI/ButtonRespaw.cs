/*
 * Shows a respawn button when the main car has almost stopped after touching a collider, and on
 * click moves the car to that collider's transform. The component starts hidden and disabled, and
 * StartButton turns it on at the first GM.NewLap and then unhooks itself; a 2-second cooldown
 * follows each respawn.
 */
using UnityEngine;

public class ButtonRespaw : MonoBehaviour
{

    public BasicButton button;

    private ShowAndHideAnim anim;
    private bool show;
    private float lastTime;


    private void Awake()
    {
        this.anim = GetComponent<ShowAndHideAnim>();
        this.anim.HideImd();
        this.button.onClick += OnButtonRespawClick;
        GM.NewLap += StartButton;
        enabled = false;

    }

 
    private void Update()
    {

        if (GM.mainCar.lastCollider == null)	
            return;
        if (GM.mainCar.velMag < .5f)
        {
            if (Time.time - this.lastTime < 2)
                return;
            this.show = true;
            this.anim.Show();
        }
        else {

            // Hides only when leaving the shown state, so anim.Hide is not called on every frame
            // while the car is moving.
            if (this.show)
            {

                this.anim.Hide();
                this.show = false;
            }
        }

    }
    private void OnButtonRespawClick()
    {
        GM.mainCar.RepositionAt(GM.mainCar.lastCollider.transform);
        this.anim.Hide();
        this.show = false;
        this.lastTime = Time.time;
        
    }
    private void StartButton()
    {
        GM.NewLap -= StartButton;
        enabled = true;
    }
}
