/*
 * Builds race line-ups. On first use it reads the Resources text asset "List" into GM's name
 * arrays for chasis, escapes, wheels and characters. The CreateNewTourment overloads chain: the
 * player is built from saved upgrade levels, five random competitors are added, and everything is
 * stored in GM. Without a last tournament, a default five-circuit tournament is created and also
 * kept as TournamentControl.lastTournament. VehicleProperties holds one vehicle's parts, score and
 * AI tuning.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;


public class VehicleManager
{
    /// <summary>
    /// Set after the first parse; later calls to Start return at once, and IsLoaded reports it.
    /// </summary>
    static bool started = false;
    static void Start()
    {
        if (started)
        {
            return;
        }

        //Get the list
        TextAsset txt = Resources.Load("List") as TextAsset;
        // Lines of only "." switch sections in the order chasis, escapes, wheels, characters, and
        // empty lines are skipped. For example, "a", "b", ".", "c" puts a and b in chasis and c in
        // escapes. A fourth "." or later leaves lines going into characters.
        int mode = 0;
        List<string> characters = new List<string>();
        List<string> chasis = new List<string>();
        List<string> escapes = new List<string>();
        List<string> wheels = new List<string>();

        List<string> buffer = chasis;

        StringReader reader = new StringReader(txt.text);
        string line;
        do
        {
            line = reader.ReadLine();
            if (line != null && line.Length > 0)
            {
                if (line.Equals("."))
                {
                    switch (++mode)
                    {
                        case 1:
                            buffer = escapes;
                            break;

                        case 2:
                            buffer = wheels;
                            break;

                        case 3:
                            buffer = characters;
                            break;
                    }
                }
                else
                {
                    buffer.Add(line);
                }
            }

        } while (line != null);
        reader.Close();

        //To array
        GM.chasisNames = chasis.ToArray();
        GM.escapeNames = escapes.ToArray();
        GM.wheelsNames = wheels.ToArray();
        GM.charactersNames = characters.ToArray();

        started = true;
    }
    
	public static void CreateNewTourment()
	{
        Start();
		//Main player properties
		VehicleProperties mainPlayer = VehicleProperties.Create();
		// Level 1, the default when nothing is saved, gives base 1, and each level above adds
		// BuyUpgrade.speedAdd. For example, level 3 gives 1 + 2*speedAdd. Turbo starts from a base
		// of 2.
		mainPlayer.speed = 1 + (BuyUpgrade.speedAdd * (PlayerPrefs.GetInt("Speed", 1)-1));
		mainPlayer.acceleration = 1 + (BuyUpgrade.accAdd * (PlayerPrefs.GetInt("Acceleration", 1)-1));
		mainPlayer.turboTime = 2 + (BuyUpgrade.turboAdd * (PlayerPrefs.GetInt("Turbo", 1)-1));
		// A missing or empty name is replaced by a fixed default, which is also written back to
		// RaceCharracterSelection.
		if(RaceCharracterSelection.CharracterName == null || RaceCharracterSelection.CharracterName.Length < 1)
		{
			RaceCharracterSelection.CharracterName = "Rigby";
		}
        mainPlayer.character = RaceCharracterSelection.CharracterName;
		
		CreateNewTourment(mainPlayer);
	}
	
	public static void CreateNewTourment(VehicleProperties mainPlayer)
	{
        Start();
		List<VehicleProperties> competitors = new List<VehicleProperties>(5);
        
        //List of possible characters and remove the main player character
		List<string> possibleCharacters = new List<string>(GM.charactersNames.Length);
		foreach (string c in GM.charactersNames)
		{
			// Strips the "_Gameplay" suffix so the names compare with the player's character.
			// Remove drops only the first match and does nothing when there is none.
			possibleCharacters.Add(c.Replace("_Gameplay", string.Empty));
		}
        possibleCharacters.Remove(mainPlayer.character);
		

        //Intensity properties
        int i = 0;
        // Competitor stats are drawn from the last tournament's difficulty range, or from 1.1 to
        // 1.3 without one.
        float amin = TournamentControl.lastTournament == null ? 1.1f : TournamentControl.lastTournament.difficultyMin;
        float amax = TournamentControl.lastTournament == null ? 1.3f : TournamentControl.lastTournament.difficultyMax;


        //Create five competitors
        for (int index = 0; index < 5; index++)
        {
            //Get a random character
			int charIndex = Random.Range(0, possibleCharacters.Count);
			string character = possibleCharacters[charIndex];
			possibleCharacters.RemoveAt(charIndex);
			
            //Add competitor
			competitors.Add(
                                                                                                                                                    //| character    | position | chasis                                  | escape                                 | wheels                                  | speed  | acceleration  | turbo duration
				VehicleProperties.Create(                                                                                                                                                                                                                                                                                                                               character,      i,         GM.chasisNames[Random.Range(0, GM.chasisNames.Length)],     GM.escapeNames[Random.Range(0, GM.escapeNames.Length)],      GM.wheelsNames[Random.Range(0, GM.wheelsNames.Length)],            Random.Range(amin, amax),    Random.Range(amin, amax),        Random.Range(amin, amax))
			);
			
			// Grid slots skip the player's slot. With the player at 2, competitors get 0, 1, 3, 4
			// and 5. With the default int.MaxValue, they get 0 to 4.
			i++;
            
			if(mainPlayer.position == i)
				i++;
		}

        //Create tournemnt
		CreateNewTourment(mainPlayer, competitors);
	}
	
	public static void CreateNewTourment(VehicleProperties mainPlayer, List<VehicleProperties> competitors)
	{
        Start();
        GM.mainPlayerProperties  = mainPlayer;
        GM.competitorsProterties = competitors.ToArray();

        GM.tournamentProperties = TournamentControl.lastTournament;
        // Every new tournament starts at its first circuit.
        GM.tournametIndexPist = 0;
		
		//Is null means that we are in a simple race
        if (GM.tournamentProperties == null)
        {
            // Because this default also becomes lastTournament, later random line-ups draw stats
            // from 0.9 to 1.1 instead of 1.1 to 1.3.
            TournamentMode.TournamentDesc td = new TournamentMode.TournamentDesc();
            td.difficultyMin = 0.9f;
            td.difficultyMax = 1.1f;
            td.name = "NULL";
            td.starts = 0;
            td.circuits = new TournamentMode.CircuitDesc[5];
            for (int i = 0; i < 5; i++)
            {
                TournamentMode.CircuitDesc cd = new TournamentMode.CircuitDesc();
                cd.name = "NULL" + i;
                cd.rain = false;
                td.circuits[i] = cd;
            }
			
            GM.tournamentProperties = TournamentControl.lastTournament  = td;
        }

        //Save
		SaveTourmentState();
    }

    public static void SaveTourmentState()
    {
    }
    
	static public void LoadTourment()
	{
	}
	
	static public void FinishTourment()
	{
		//Make them, keys of not overwriting the main player in the main menu
		PlayerPrefs.SetInt("HASCOMP", 0);
	}
	
	static public bool HasTourment()
    {
        return false;
	}
	
	/// <summary>
	/// True once the name list has been parsed.
	/// </summary>
	static public bool IsLoaded
    {
        get
        {
			return started;
		}
	}
}











public class VehicleProperties
{
	public string   character;
	public string   chasis;
	public string   escape;
	public string   wheels;
	
	public int      points;
	public int      lastRacePos;
	
	//IA Properties
	public float    speed = 1;
	public float    acceleration = 1;
	public float    turboSpeed = 1;
	public float    turboAcceleration = 1;
	public float    turboTime = 1;
	
	/// <summary>
	/// Starts at int.MaxValue, so it matches no grid slot in the competitor loop until it is set.
	/// </summary>
	public int position = int.MaxValue;

	/// <summary>
	/// turboSpeed, turboAcceleration, points and lastRacePos keep their defaults.
	/// </summary>
	public static VehicleProperties Create(string character, int position, string chasis, string escape, string wheels, float speed, float acceleration, float turboTime)
    {
        VehicleProperties ret = new VehicleProperties();

        ret.character = character;
        ret.position = position;

        ret.chasis = chasis;
        ret.escape = escape;
        ret.wheels = wheels;

        ret.speed = speed;
        ret.acceleration = acceleration;
        ret.turboTime = turboTime;

        return ret;
    }

    /// <summary>
    /// Leaves the character and parts null and position at int.MaxValue.
    /// </summary>
    public static VehicleProperties Create(float speed, float acceleration, float turboSpeed, float turboAcceleration)
    {
		return new VehicleProperties(){speed=speed,acceleration=acceleration,turboSpeed=turboSpeed,turboAcceleration=turboAcceleration};
    }
	
	public static VehicleProperties Create()
	{
		return new VehicleProperties();
	}
}
