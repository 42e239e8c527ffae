/*
 * Prepares and runs one race. Awake builds the tournament data, sets laps and rain from the
 * current circuit, and gives each car its VehicleProperties. It then picks the player's car and
 * publishes everything to GM. Start makes every car AI except the player's. When
 * GM.EndStartAnimation fires, the countdown coroutine runs and then raises GM.Start. Update
 * watches for the player finishing and raises GM.EndRace, and Endrace then records final places
 * for all cars.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameplayManager : MonoBehaviour
{
	public int laps = 3;
	public int startCountDown = 3;
	
	private Car mainCar;

	public Transform carsFather;
	
	private Car[] cars;
	
	public GameObject[] powerUps;
	public Texture[] powerUpsImages;
	
	public Texture[] positions;
	
	public GameObject effectAsphalt;
	public GameObject effectDirt;
	public GameObject effectWood;
	public GameObject effectWater;
	public GameObject effectCoin;
	
	public AudioClip groundClipMetal;
	public AudioClip groundClipAsphalt;
	public AudioClip groundClipDirt;
	public AudioClip groundClipWood;
	public AudioClip groundClipWater;
	
	public GameObject rain;
	
	void Awake()
	{
		
		GM.Setup();

		//Tournament Setup
		VehicleManager.CreateNewTourment();
		// currentCircuit is null when this scene is not in the tournament; laps and rain then keep
		// their defaults, with rain off.
		GM.currentCircuit = GM.tournamentProperties.GetCircuit(Application.loadedLevelName);

		if(GM.currentCircuit != null)
		{
			laps = GM.currentCircuit.laps;
			rain.SetActive(GM.currentCircuit.rain);
		}
		else
		{
			rain.SetActive(false);
		}

		List<VehicleProperties> list = new List<VehicleProperties>(GM.competitorsProterties.Length + 1);
		list.Add(GM.mainPlayerProperties);
		foreach(VehicleProperties v in GM.competitorsProterties)
		{
			list.Add(v);
		}
		//Sort
		
		list.Sort(delegate(VehicleProperties x, VehicleProperties y)
		{ 
			// Sorting by position and then renumbering turns any stored ranks into 0..n-1 in the
			// same order; for example, 3, 0, 7 become 1, 0, 2.
			return x.position.CompareTo(y.position);
		});
		
		for(int i = 0; i < list.Count; i ++)
		{
			list[i].position = i;
		}
		
		//Finish Tournament Setup
		
		cars = carsFather.GetComponentsInChildren<Car>();
		
		//Sort
		List<Car> ncars = new List<Car>(cars.Length);
		foreach(Car c in cars)
		{
			ncars.Add(c);
		}
		// Sorting by name gives a fixed order, so the i-th car by ordinal name gets the i-th
		// ranked properties.
		ncars.Sort(delegate(Car x, Car y) {return String.CompareOrdinal(x.name, y.name);});
		cars = ncars.ToArray();
		
		for(int i = 0; i < cars.Length; i++)
		{
			cars[i].properties = list[i];
		}
		
		// Main Player position
		GM.playerOverallPosition = GM.mainPlayerProperties.position;
		// An out-of-range rank falls back to the last car; with 5 cars, -1 or 9 both become 4.
		if(GM.playerOverallPosition < 0)
			GM.playerOverallPosition = cars.Length - 1;
		else if(GM.playerOverallPosition >= cars.Length)
			GM.playerOverallPosition = cars.Length - 1;
		//End Sort
		
		GM.cars = cars;
		
		GM.CountDownTime = startCountDown;
		GM.startTime = 0;
		GM.laps = laps;
		
		GM.EndRace += Endrace;
		
		// The player's car is the one whose index matches its tournament rank.
		GM.mainCar = mainCar = cars[GM.playerOverallPosition];
		GM.TouchWheel += mainCar.SetTouch;
		
		#region PowerUps
			
		if(powerUps == null || powerUps.Length == 0)
			Debug.LogWarning("GameManager don't have power ups");
		
		if(powerUpsImages == null || powerUpsImages.Length == 0)
			Debug.LogWarning("GameManager don't have icons for power ups");
			
		if(powerUps.Length != powerUpsImages.Length)
			Debug.LogWarning("Power ups and the power up icons don't match, verify if they have the same ammout");
		
		GM.powerUps = powerUps;
		GM.powerUpsImages = powerUpsImages;
		
		#endregion
		
		// The countdown waits for the start animation to finish before it begins.
		GM.EndStartAnimation += InitCountDown;
		
		GM.positionImages = positions;
		GM.effectAsphalt = effectAsphalt;
		GM.effectDirt = effectDirt;
		GM.effectWood = effectWood;
		GM.effectWater = effectWater;
		GM.effectCoin = effectCoin;
		GM.groundClipMetal = groundClipMetal;
		GM.groundClipAsphalt = groundClipAsphalt;
		GM.groundClipDirt = groundClipDirt;
		GM.groundClipWood = groundClipWood;
		GM.groundClipWater = groundClipWater;
	}

	void OnDestroy()
	{
		GM.EndRace -= Endrace;
		GM.EndStartAnimation -= InitCountDown;
		GM.cars = null;
		GM.powerUps = null;
		GM.powerUpsImages = null;
		GM.mainCar = null;
		GM.positionImages = null;
		
		SoundEffectsStatic.RestoreVolume();
	}

	void Start()
	{
		foreach(Car c in cars)
		{
			c.AI = true;
		}
		
		mainCar.AI = false;
	}
	
	private void InitCountDown()
	{
		StartCoroutine(CountDown());
	}
	
	/// <summary>
	/// With startCountDown 3, this raises 3, 2 and 1 one second apart. One second after 1, it
	/// stamps startTime, which starts runningTime, and raises GM.Start.
	/// </summary>
	private IEnumerator CountDown()
	{
		WaitForSeconds wait = new WaitForSeconds(1.0f);
		int countDown = startCountDown;
		while(countDown > 0)
		{
			if(GM.CountDown != null)
				GM.CountDown(countDown);
			countDown--;
			yield return wait;
		}
		GM.startTime = Time.time;
		if(GM.Start != null)
			GM.Start();
	}
	
	void Update()
	{
		foreach(Car c in cars)
		{
			// A car finishes when lap passes laps; with 3 laps, that is when lap reaches 4. Only
			// non-AI cars are checked here.
			if(c.lap > laps && !c.AI)
			{
				if(!c.finishedRace)
				{
					c.finishedRace = true;
					c.properties.lastRacePos = GM.positionsDic[c];
				}
				if(c == GM.mainCar)
				{
					// Disabling the component stops Update, so EndRace is raised only once.
					enabled = false;
					if(GM.EndRace != null)
					{
						GM.EndRace();
					}
					return;
				}
			}
		}
	}
	
	private void Endrace()
	{
		foreach(Car c in cars)
		{
			// Every car is handed to AI, and any car that has not finished records its current
			// standing as its final place.
			c.AI = true;
			if(!c.finishedRace)
			{
				c.finishedRace = true;
				c.properties.lastRacePos = GM.positionsDic[c];
			}
		}

		#region Tournament Set Index
			
		// Stores the index of the first tournament circuit whose name matches this scene; if none
		// matches, the stored index is left unchanged.
		string currentCircuitName = Application.loadedLevelName;
		TournamentMode.CircuitDesc[] circuitList = GM.tournamentProperties.circuits;
		for(int i = 0; i < circuitList.Length; i++)
			if(circuitList[i] != null && circuitList[i].name.Equals(currentCircuitName))
			{
				GM.tournametIndexPist = i;
				break;
			}
			
		#endregion
			
	}
}
