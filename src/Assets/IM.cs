/*
 * Prepares the menu scene. Awake sets a fixed list of part and character keys to 1, runs each
 * screen's SetUp, rebuilds the vehicle from saved choices and reads the selected character. Start
 * then opens the screen chosen by the static startsIn. The static Action fields let screens open
 * one another.
 */
using UnityEngine;

public class IM : MonoBehaviour {

	private void Awake()
	{
		// CustomizeVehicle stores a chosen part only when its key reads 1, so these writes let the
		// default parts be saved as the player's selection.
		PlayerPrefs.SetInt("WHL-001", 1);
		PlayerPrefs.SetInt("WHL-002", 1);
		PlayerPrefs.SetInt("WHL-003", 1);
		PlayerPrefs.SetInt("CHS-001", 1);
		PlayerPrefs.SetInt("CHS-002", 1);
		PlayerPrefs.SetInt("CHS-003", 1);
		PlayerPrefs.SetInt("ESC-001", 1);
		PlayerPrefs.SetInt("ESC-004", 1);
		PlayerPrefs.SetInt("Kevin", 1);
		PlayerPrefs.SetInt("Penny", 1);
		PlayerPrefs.SetInt("Marcelline", 1);
		PlayerPrefs.SetInt("Skips", 1);

		Money.HeaderMoney(money);
		Money.SaveMoney();
		popUp.SetUp();
		interfaceMenu.SetUp();
		tournamentControl.SetUp();
		camMove.SetUp();
		configManager.SetUp();

		buyManager.SetUp();
		
		// Carga la información customizada de las piezas de la moto.
		CustomizeVehicle.LoadCustom(basicMoto, false);
		// Obtiene el nombre del personaje seleccionado.
		RaceCharracterSelection.CharracterName = PlayerPrefs.GetString("SelectedChar", "Kevin");

		upgrades.SetUp();
	}

	public enum StartPoint
	{
		Menu,
		Configure,
		Tournament
	}

	public PopUpBasic popUp;

	public MainMenu mainMenu;
	public InterfaceMenu interfaceMenu;
	public TournamentControl tournamentControl;

	public CameraMovement camMove;

	public ConfigManager configManager;
	public BuyPopUpManager buyManager;

	public static System.Action<PopUpBasic.PredefMessage> ShowPopUp = null;
	public static System.Action ShowConfiguration;
	public static System.Action ShowBuyPopUp;

	public static System.Action ShowMainMenu;
	public static System.Action<OptionsController.CustomState> ShowCustomize;
	public static System.Action ShowTournamentList;
	public static System.Action<TournamentMode.TournamentDesc> ShowTournament;
	public static System.Action<string> BuyIten;

	public Transform basicMoto;
	public TextMesh money;
	public BuyUpgrade upgrades;

	public static StartPoint startsIn = StartPoint.Menu;

	/// <summary>
	/// These static fields outlive this object, so clearing them keeps handlers from this scene
	/// instance from being invoked later.
	/// </summary>
	private void OnDestroy(){
		ShowPopUp = null;
		ShowMainMenu = null;
		ShowCustomize = null;
		ShowTournamentList = null;
		ShowTournament = null;
		BuyIten = null;
		ShowConfiguration = null;
		ShowBuyPopUp = null;
	}
	
	private void Start()
	{
		// Start runs after every Awake, so the SetUp calls have already run. The delegates are
		// invoked without a null check, so each one must be assigned by now.
		switch(startsIn)
		{
		case StartPoint.Menu:
			ShowMainMenu();
			break;

		case StartPoint.Configure:
			ShowCustomize(OptionsController.CustomState.Stats);
			break;

		case StartPoint.Tournament:
			// Reopening a tournament needs both the flag and a remembered entry; without either,
			// the main menu is shown.
			if(GM.inTournament && TournamentControl.lastTournament != null)
			{
				ShowTournament(TournamentControl.lastTournament);
			}
			else
			{
				ShowMainMenu();
			}
			break;
		}
	}
}
