/*
 * Holds race-wide shared state as statics: tuning values, timers, references to cars and the
 * track, and Action events. Scene scripts fill the fields and subscribe to the events, then other
 * scripts read them or raise them. Setup connects TouchWheel and SetCamera to private fields that
 * the read-only properties expose. Clean drops the per-race references and subscribers when a race
 * scene is left. Callers must null-check an event before raising it, as GameplayManager does.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GM
{
	private static bool setup = false;
	
	public static int laps = 3;
	
	public static float maxVel = 5.0f;
	public static float carForce = 8.0f;
	
	public static float maxVelTurbo = 8.0f;
	public static float carForceTurbo = 15.0f;
	
	public static Action EndStartAnimation;
	public static Action<int> CountDown;
	public static Action Start;

    public static float CountDownTime = 3f;
	public static float startTime = 0;
	
	/// <summary>
	/// Returns zero until the countdown sets startTime; after that it is the elapsed time minus
	/// paused time. For example, Time.time 70, startTime 10 and pauseTime 5 give 55.
	/// </summary>
	public static float runningTime
	{
		get
		{
			if(startTime == 0) return 0;
			
			return Time.time - startTime - pauseTime;
		}
	}
	
	public static float pauseTime = 0;
	public static Action Pause;
	public static Action Continue;
	
	public static Car mainCar;
	
	public static Car[] cars;	
	public static Collider[] checkPoints;
	public static Vector3[] mainPath;
	public static RaceRanking.Shortcut[] shortcuts;
	public static Action<Car, Collider> carInCheckpoint;
	public static Action NewLap;
	
	public static Action<Vector3> SetWheelRotation;
	public static bool lastTouchSide = false; // false left, true right
	public static Action<bool> TouchWheel;	
	
	private static bool touchingWheel = false;
	
	public static Action<int> SetCamera;
	
	private static int camIndex = 0;
	
	public static Action EndRace;
	
	public static float aIVelMulti;
	public static float medDistAI;
	
	public static Action<Cam.Zoom> FarCamZoom;
	
	public static Action<Iten> RepositionIten;
	public static Action<Car, Transform> GotTurbo;
	public static Action<GameObject> GotCoin;
	
	public static Car[] positions;
	public static Dictionary<Car, int> positionsDic;
	
	public static GameObject[] powerUps;
	public static Texture[] powerUpsImages;
	public static Action<int> SetPowerUpIcon;
	public static Action<Car> CarBoxCollider;
	public static Action<int> ActivatePowerUpEffect;
	public static Action<int> DeactivatePowerUpEffect;
	
	public readonly static float POWERUP_WAIT = 0.5f;
	
	/// <summary>
	/// Subscribes the private setters, so IsTouchingWheel and GetCamIndex report the last value
	/// sent through TouchWheel and SetCamera.
	/// </summary>
	public static void Setup()
	{
		if(setup) return;
		
		TouchWheel += SetIsTouching;
		SetCamera += SetCamIndex;
	}
	
	private static void SetIsTouching(bool touching)
	{
		touchingWheel = touching;
	}
	
	public static bool IsTouchingWheel
	{
		get
		{
			return touchingWheel;
		}
	}
	
	private static void SetCamIndex(int index)
	{
		camIndex = index;
	}
	
	public static int GetCamIndex
	{
		get
		{
			return camIndex;
		}
	}
	
	/// <summary>
	/// Returns -1 before positionsDic is assigned. Once it is assigned, a car that is not in it
	/// makes the indexer throw KeyNotFoundException.
	/// </summary>
	public static int GetPosition(Car car)
	{
		if(positionsDic == null)
			return -1;
		return positionsDic[car];
	}
	
	/// <summary>
	/// Clears the per-race references and event subscribers. It leaves untouched the tuning values,
	/// laps, timers, touch and camera state, TouchWheel, SetCamera, SetWheelRotation,
	/// CarBoxCollider, the name arrays, the vehicle properties and the tournament data.
	/// </summary>
	public static void Clean()
	{
		EndStartAnimation = null;
		CountDown = null;
		Start = null;
		Pause = null;
		Continue = null;
		mainCar = null;
		cars = null;
		checkPoints = null;
		mainPath = null;
		shortcuts = null;
		carInCheckpoint = null;
		NewLap = null;
		EndRace = null;
		FarCamZoom = null;
		RepositionIten = null;
		GotCoin = null;
		GotTurbo = null;
		positions = null;
		positionsDic = null;
		powerUps = null;
		powerUpsImages = null;
		SetPowerUpIcon = null;
		ActivatePowerUpEffect = null;
		DeactivatePowerUpEffect = null;
		positionImages = null;
		
		effectCoin = null;
		effectWater = null;
		effectWood = null;
		effectDirt = null;
		effectAsphalt = null;
		
		groundClipWater = null;
		groundClipWood = null;
		groundClipDirt = null;
		groundClipAsphalt = null;
		groundClipMetal = null;
	}
	
	public static string[] chasisNames;

	public static string[] escapeNames;

	public static string[] wheelsNames;

	public static string[] charactersNames;
	
	public static VehicleProperties mainPlayerProperties;
	public static VehicleProperties[] competitorsProterties;
	
	/// <summary>
	/// Stays -1 until GameplayManager.Awake clamps the player's ranking to a valid car index.
	/// </summary>
	public static int playerOverallPosition = -1;
	
	public static TournamentMode.TournamentDesc tournamentProperties;
	public static TournamentMode.CircuitDesc currentCircuit;
	public static int tournametIndexPist;
	
	///////////////////////////////////////////////
	/// AUX VARIABLES
	public static Texture[] positionImages;
	public static GameObject effectAsphalt;
	public static GameObject effectDirt;
	public static GameObject effectWood;
	public static GameObject effectWater;
	public static GameObject effectCoin;
	public static AudioClip groundClipMetal;
	public static AudioClip groundClipAsphalt;
	public static AudioClip groundClipDirt;
	public static AudioClip groundClipWood;
	public static AudioClip groundClipWater;
	public static bool inTournament = false;
	public static int startCircuitMoney;
}
