/*
 * Turns left clicks in the main menu into moves between screens. Each frame with a new click,
 * Update branches on the text of CameraControl.CameraPoint and tests, with RaycastImpact, the
 * buttons that belong to that screen. The first button hit wins: the camera is moved through
 * CameraControl, and panels are shown or hidden through InterfaceControl. The customization screen
 * also reads and writes the static CameraBehaviour.State to route the Return button through
 * confirmation pop-ups, and sets BuyUpgrade.Upgrade before opening the upgrade purchase pop-up.
 * ModuleCustomEntry is reached only by name through Invoke, three seconds after the camera heads
 * for the customization screen.
 */
using UnityEngine;

public class InterfaceButtons : MonoBehaviour {

    public CameraNavigation CameraControl;
    public InterfaceController InterfaceControl;
    public SlideVehicle CustomPropieties;
    public RotateCameraVehicle RotationCamera;
    public Camera Camera3D;
    public Camera Camera2D;
    public AudioSource ButtonSound;

    public Collider ReturnButton;
    public Collider StoreButton;
    public Collider MultButton; 
    public Collider ConfigButton; 
    public Collider RaceButton;
    public Collider UpgradeSpeed;
    public Collider UpgradeAcc;
    public Collider UpgradeTurbo;
    public Collider CustomizeSelect;
    public Collider CustomizeVehicle;
    public Collider CharracterSelect;
    public Collider CircuitSelect;
    public GameObject ConfirmPopUp;
    public GameObject BuyPopUp;
    public GameObject BuyUpgradePopUp;

void  Update ()
{
	// Only the frame in which the left button goes down is handled, so holding the button does not
	// repeat an action.
	if (Input.GetMouseButtonDown(0)){
		
	   // The case labels must match the text of CameraPoint exactly; a value with no matching
	   // label ignores the click.
	   switch (CameraControl.CameraPoint.ToString())
                {
                    case "Home":

                        // Buttons are tested in else-if order, so each click gives at most one
                        // action and one click sound, even where colliders overlap on screen.
                        if (RaycastImpact(StoreButton))
                        {
                            CameraControl.ModuleStore();
                            InterfaceControl.StaticInterface(true);
                            StartCoroutine(InterfaceControl.StoreInterface(true));
                        }
                        else if (RaycastImpact(MultButton))
                        {
                            CameraControl.ModuleMult();
                            InterfaceControl.StaticInterface(true);
                            StartCoroutine(InterfaceControl.MultiplayerInterface(true));
                        }
                        else if (RaycastImpact(RaceButton))
                        {
                            CameraControl.ModuleCustom();
                            InterfaceControl.StaticInterface(true);
                            // The customize panel is opened by name after three seconds, so the
                            // camera can move first; renaming ModuleCustomEntry breaks this call
                            // without a compile error.
                            Invoke("ModuleCustomEntry", 3);
                        }
                        break;
                    case "Mult":
                        if (RaycastImpact(ReturnButton))
                        {
                            CameraControl.ModuleHome();
                            InterfaceControl.StaticInterface(false);
                            StartCoroutine(InterfaceControl.MultiplayerInterface(false));
                        }
                        break;
                    case "Custom":
                        // Return is ignored while either purchase pop-up is open, so it cannot
                        // close the screen behind a pending purchase.
                        if (RaycastImpact(ReturnButton) && !BuyPopUp.activeInHierarchy && !BuyUpgradePopUp.activeInHierarchy)
                        {
                            // This relies on the declaration order of CameraBehaviour.Phase: any
                            // phase after Default counts as being inside a part editor, and there
                            // Return backs out of that editor instead of leaving the screen.
                            if (CameraBehaviour.State > CameraBehaviour.Phase.Default)
                            {
                                // CustomChasis, CustomEscape and CustomWheels do not leave
                                // directly; the state moves to the matching confirm phase and
                                // ConfirmPopUp is shown first.
                                if (CameraBehaviour.State == CameraBehaviour.Phase.CustomChasis)
                                {
                                    CameraBehaviour.State = CameraBehaviour.Phase.ConfirmChasis;
                                    ConfirmPopUp.SetActive(true);
                                }
                                else if (CameraBehaviour.State == CameraBehaviour.Phase.CustomEscape)
                                {
                                    CameraBehaviour.State = CameraBehaviour.Phase.ConfirmEscape;
                                    ConfirmPopUp.SetActive(true);
                                }
                                else if (CameraBehaviour.State == CameraBehaviour.Phase.CustomWheels)
                                {
                                    CameraBehaviour.State = CameraBehaviour.Phase.ConfirmWheels;
                                    ConfirmPopUp.SetActive(true);
                                }
                                else if (CameraBehaviour.State == CameraBehaviour.Phase.CustomMoto)
                                {
                                    // CustomMoto leaves the editor at once with no confirmation
                                    // pop-up; any other phase above Default makes Return do
                                    // nothing here.
                                    RotationCamera.enabled = false;
                                    InterfaceControl.TimeToCustomize(false);
                                }
                            }
                            else
                            {
                                // At Default, Return leaves customization for the home screen,
                                // hiding the customize panel and the static interface and stopping
                                // vehicle rotation.
                                RotationCamera.enabled = false;
                                CameraControl.ModuleHome();
                                InterfaceControl.CustomizeInterface(false);
                                InterfaceControl.StaticInterface(false);
                            }
                        }
                        else if (RaycastImpact(CustomizeSelect))
                        {
                            // Rotation is switched off before the camera moves to the character
                            // screen, and the session header is refreshed alongside the character
                            // panel.
                            RotationCamera.enabled = false;
                            CameraControl.ModuleCharracter();
                            InterfaceControl.CustomizeInterface(false);
                            StartCoroutine(InterfaceControl.CharractersInterface(true));
                            StartCoroutine(InterfaceControl.SesionHeader());
                        }
                        else if (RaycastImpact(CustomizeVehicle))
                        {
                            InterfaceControl.TimeToCustomize(true);
                        }
                        else if (RaycastImpact(UpgradeAcc))
                        {
                            // The static BuyUpgrade.Upgrade is set before the pop-up is activated,
                            // so the pop-up can read which of the three upgrades was clicked.
                            BuyUpgrade.Upgrade = BuyUpgrade.TypeUpgrade.Acc;
                            BuyUpgradePopUp.SetActive(true);
                        }
                        else if (RaycastImpact(UpgradeSpeed))
                        {
                            BuyUpgrade.Upgrade = BuyUpgrade.TypeUpgrade.Speed;
                            BuyUpgradePopUp.SetActive(true);
                        }
                        else if (RaycastImpact(UpgradeTurbo))
                        {
                            BuyUpgrade.Upgrade = BuyUpgrade.TypeUpgrade.Turbo;
                            BuyUpgradePopUp.SetActive(true);
                        }
                        break;
                    case "Char":
                        if (RaycastImpact(ReturnButton))
                        {
                            CameraControl.ModuleCustom();
                            // Going back from characters repeats the delayed entry used from Home,
                            // so the customize panel reappears three seconds later.
                            Invoke("ModuleCustomEntry", 3);
                            StartCoroutine(InterfaceControl.SesionHeader());
                            StartCoroutine(InterfaceControl.CharractersInterface(false));
                        }
                        else if(RaycastImpact(CharracterSelect))
                        {
                            // A locked character ends Update at once: nothing is saved and the
                            // screen stays put, though the click sound has already played.
                            if(!SelectCharracter.IsUnlocked())
                            {
                                return;
                            }
                            // The chosen character is saved before the camera moves on to circuit
                            // selection.
                            RaceCharracterSelection.SaveCharracter(SelectCharracter.MyCharracter);
                            CameraControl.ModuleCircuit();
                            StartCoroutine(InterfaceControl.SesionHeader());
                            StartCoroutine(InterfaceControl.CharractersInterface(false));
                            StartCoroutine(InterfaceControl.CircuitInterface(true));
                        }
                        break;
                    case "Circ":
                        if (RaycastImpact(ReturnButton))
                        {
                            CameraControl.ModuleCharracter();
                            StartCoroutine(InterfaceControl.SesionHeader());
                            StartCoroutine(InterfaceControl.CircuitInterface(false));
                            StartCoroutine(InterfaceControl.CharractersInterface(true));
                        }
                        else if(RaycastImpact(CircuitSelect))
                        {
                            // The level name is stored in LoadCircuit and InterfaceMain is cleared
                            // before the camera returns home, all ahead of FadeAndLevel.
                            LoadCircuit.levelName = SelectLevelScript.LevelName;
                            CameraControl.InterfaceMain = false;
                            CameraControl.ModuleHome();
                            StartCoroutine(InterfaceControl.CircuitInterface(false));
                            InterfaceControl.StaticInterface(false);
                            CameraControl.FadeAndLevel();
                        }
                        break;
                    case "Store":
                        if (RaycastImpact(ReturnButton))
                        {
                            CameraControl.ModuleHome();
                            InterfaceControl.StaticInterface(false);
                            StartCoroutine(InterfaceControl.StoreInterface(false));
                        }

                        break;
                }
	}
}

public void CustomIsSaved()
{
    // Stops vehicle rotation, shows the stats view through CustomizeStats(true) and then calls
    // CancelCustom on CustomPropieties.
    RotationCamera.enabled = false;
    InterfaceControl.CustomizeStats(true);
    CustomPropieties.CancelCustom();
}

void ModuleCustomEntry()
{
    InterfaceControl.CustomizeInterface(true);
}

bool RaycastImpact(Collider Button)
{
    // The same mouse position becomes a ray for both the 3D and the 2D camera, so a button can be
    // hit whichever camera draws it.
    Ray Ray3D = Camera3D.ScreenPointToRay(Input.mousePosition);
    Ray Ray2D = Camera2D.ScreenPointToRay(Input.mousePosition);

    RaycastHit Hit;
    // Collider.Raycast tests only this collider, up to 50 units along the ray, so objects in front
    // do not block it; the 2D ray is tried only when the 3D one misses.
    bool Impact = Button.Raycast(Ray3D, out Hit, 50) || Button.Raycast(Ray2D, out Hit, 50);

    if (Impact)
    {
        // A hit plays ButtonSound here, so every successful test is audible even when the caller
        // then does nothing else.
        ButtonSound.Play();
        return true;
    }
    else
    {
        return false;
    }
}
}
