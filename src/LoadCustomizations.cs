using UnityEngine;

public class LoadCustomizations : MonoBehaviour {

	// Load car customizations on game start
	public Transform car;
	
	/// <summary>
	/// Applies the saved vehicle customization first, then the character, to the same car.
	/// </summary>
	void Start()
	{
		CustomizeVehicle.LoadCustom(car.transform, false);
		RaceCharracterSelection.LoadCharracter(car.transform);
	}
}
