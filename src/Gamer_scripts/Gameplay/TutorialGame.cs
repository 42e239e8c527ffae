/*
 * Shows one-time tutorial panels on tutorial circuits. Each GM event (race start without a wheel
 * touch, a new lap, a power-up icon, a coin, the main car hitting a box) shows its panel and then
 * unsubscribes, so each hint appears at most once. Showing a panel disables the pause collider,
 * slows time and physics and lowers the volume; the close button restores them and hides every
 * panel.
 */
using UnityEngine;

public class TutorialGame : MonoBehaviour {
	public GameObject tutorialBox;
	public GameObject tutorialCoins;
	public GameObject tutorialControl;
	public GameObject tutorialPowerUps;
	public GameObject tutorialTouch;
	public Collider pauseCollider;
	private bool touch;
    public BasicButton closeButton;
    public GameObject back;

	void Awake () {
		GM.Start += RaceStarted;
		GM.NewLap += RotateWheel;
		GM.SetPowerUpIcon += ShowPowerUp;
		GM.GotCoin += GotCoin;
		GM.CarBoxCollider += BoxCollision;

        closeButton.onClick += closeClick;
	}

	void OnDestroy () {
		GM.Start -= RaceStarted;
		GM.NewLap -= RotateWheel;
		GM.SetPowerUpIcon -= ShowPowerUp;
		GM.GotCoin -= GotCoin;
		GM.CarBoxCollider -= BoxCollision;

        closeButton.onClick -= closeClick;
    }

	void Start () {
		// The object is destroyed when there is no circuit, the circuit is not a tutorial, or the
		// ShowTutorial preference is 0; the default of 1 means tutorials show until that
		// preference is set.
		if(GM.currentCircuit == null || !GM.currentCircuit.tutorial || PlayerPrefs.GetInt("ShowTutorial", 1) == 0)
		{
			Destroy(this.gameObject);
			return;
		}

		tutorialBox.SetActive(false);
		tutorialCoins.SetActive(false);
		tutorialControl.SetActive(false);
		tutorialPowerUps.SetActive(false);
        tutorialTouch.SetActive(false);

        back.SetActive(false);
        closeButton.gameObject.SetActive(false);
	}

	void RaceStarted () {
		touch = GM.IsTouchingWheel;
		if(!touch) ActivateTutorial(tutorialTouch);
		// Unsubscribes even when the player is already touching the wheel, so in that case the
		// touch hint is skipped for good.
		GM.Start -= RaceStarted;
	}

	void RotateWheel (){
		ActivateTutorial(tutorialControl);
		GM.NewLap -= RotateWheel;
	}

	void ShowPowerUp (int i){
		ActivateTutorial(tutorialPowerUps);
		GM.SetPowerUpIcon -= ShowPowerUp;
	}

	void GotCoin(GameObject o){
		ActivateTutorial(tutorialCoins);
		GM.GotCoin -= GotCoin;
	}

	void BoxCollision (Car c){
		// Boxes hit by other cars are ignored and leave this handler subscribed.
		if(c == GM.mainCar){
			ActivateTutorial(tutorialBox);
			GM.CarBoxCollider -= BoxCollision;
		}
	}

	void ActivateTutorial (GameObject tut){
		pauseCollider.enabled = false;
		tut.SetActive(true);

		// The physics step shrinks along with the time scale; GoNormal restores 0.03 and 1.
		Time.fixedDeltaTime = 0.0001f;
		Time.timeScale = 0.001f;
		AudioListener.volume = 0.1f;
        closeButton.gameObject.SetActive(true);
        back.SetActive(true);
	}

	void GoNormal(){
		pauseCollider.enabled = true;
		DeactivateAll();
		Time.fixedDeltaTime = 0.03f; 
		Time.timeScale = 1;
		AudioListener.volume = 1;
	}

	void DeactivateAll(){
		tutorialBox.SetActive(false);
		tutorialCoins.SetActive(false);
		tutorialControl.SetActive(false);
		tutorialPowerUps.SetActive(false);
		tutorialTouch.SetActive(false);
        closeButton.gameObject.SetActive(false);
        back.SetActive(false);
	}
    void closeClick() {
        GoNormal();
    }
}
