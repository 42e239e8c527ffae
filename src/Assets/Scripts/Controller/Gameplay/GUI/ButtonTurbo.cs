/*
 * Runs a turbo button that starts with the deactivated texture and its collider off, and is turned
 * on when GM.GotTurbo reports a pickup by the main car. A click turns the collider off and asks
 * the car to activate turbo. On success the pressed texture shows for one second before the normal
 * texture returns; otherwise the deactivated texture is shown again.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BasicButton))]
public class ButtonTurbo : MonoBehaviour
{
    private BasicButton button;
    private Car car;
    private Texture normal;
    public Texture over;
    public Texture deac;
    private bool inWait;

    void Awake()
    {
        button = GetComponent<BasicButton>();
        normal = renderer.material.mainTexture;
        collider.enabled = false;
        renderer.material.mainTexture = deac;

        GM.GotTurbo += GotTurbo;
    }
    // Use this for initialization
    void Start()
    {
        car = GM.mainCar;
    }
    private void OnDestroy()
    {
        GM.GotTurbo -= GotTurbo;
    }

    // turn on the button
    private void StartRace()
    {
        collider.enabled = true;
        renderer.material.mainTexture = deac;
    }
    // Update is called once per frame
    void Update()
    {
        if (button.click)
        {
            collider.enabled = false;
            if (car.ActivateTurbo())
            {
                renderer.material.mainTexture = over;
                StartCoroutine(Wait());
            }
            else
                renderer.material.mainTexture = deac;
        }
    }

    IEnumerator Wait()
    {
        inWait = true;
        yield return new WaitForSeconds(1f);
        inWait = false;
        TurnButtonOn();
        
    }

    void TurnButtonOn()
    {
        collider.enabled = true;
        renderer.material.mainTexture = normal;
    }
    /// <summary>
    /// Ignores pickups by other cars. During the one-second wait the coroutine restores the button
    /// itself, so it is not turned on twice.
    /// </summary>
    void GotTurbo(Car c, Transform pos)
    {
        if (c != car)
            return;
        if (inWait)
            return;

        TurnButtonOn();
    }
}
