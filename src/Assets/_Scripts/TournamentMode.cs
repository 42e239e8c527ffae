/*
 * Holds inspector data for tournaments and their circuits, and scores saved results. A circuit's
 * key, tournament name + circuit name + "P", stores a finishing position: 0 earns 3 stars, 1 earns
 * 2, 2 earns 1, any other value none. Awake totals stars once into a static cache. For each
 * tournament it then localizes the name and marks the matching child tile locked when the total is
 * below the tournament's requirement. It records the cheapest locked tournament as the next unlock
 * and saves the count of circuits with any star under "TUN".
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TournamentMode : MonoBehaviour {
	[Serializable]
	public class CircuitDesc {
		public string name;
		public string music;

		public int laps = 3;
		public bool night;
		public bool rain;

		public bool tutorial;
	}

	[Serializable]
	public class TournamentDesc {
		public string name;
        public string id;

		[HideInInspector]
		public string localizedName;

        public int gameCenterID;

        /// <summary>
        /// Stars needed to unlock this tournament, compared with AllStars in Awake.
        /// </summary>
        public int starts = 0;

        public CircuitDesc[] circuits;

		public float difficultyMin = 0.9f;
		public float difficultyMax = 1.1f;

		/// <summary>
		/// Linear search by exact name; returns null when no circuit matches.
		/// </summary>
		public CircuitDesc GetCircuit(string circuitName) {
			foreach (CircuitDesc circuit in circuits) {
				if (circuit.name.Equals(circuitName)) return circuit;
			}
			return null;
		}
	}

    public Texture2D tournamentLocked;

	public TournamentDesc[] tournaments;

    // Number of stars globaly player
    public static int AllStars = -1;

    // Stars needed for the next tournament unlocked
    public static int NextUnlock = 1000;

    // Name for the next tournament unlocked
    public static string NexUnlockName;

    // Localized name for the next tournament unlocked
    public static string NexUnlockNameLoc;

    // Retur the number of stars globaly player
    public int GetAllStars()
    {
        // E.g. saved positions 0, 2 and 4 on three circuits give 3 + 1 + 0 = 4 stars.
        int stars = 0;
        foreach (TournamentMode.TournamentDesc tour in tournaments)
        {
            string tourName = tour.name;
            foreach (TournamentMode.CircuitDesc circuit in tour.circuits)
            {
                string path = tourName + circuit.name + "P";
                if (PlayerPrefs.HasKey(path))
                {
                    switch (PlayerPrefs.GetInt(path))
                    {
                        case 0:
                            stars += 3;
                            break;
                        case 1:
                            stars += 2;
                            break;
                        case 2:
                            stars += 1;
                            break;
                    }
                }

            }
        }
        // Caches the total in the static field, so Awake recomputes it only while it still holds
        // -1.
        AllStars = stars;
        return AllStars;
    }

    /// <summary>
    /// Same scoring as GetAllStars, limited to one tournament and not cached.
    /// </summary>
    public int GetStartsTournament(TournamentDesc tour)
    {
        int total = 0;

        string tourName = tour.name;
        foreach (CircuitDesc circuit in tour.circuits)
        {
            string path = tourName + circuit.name + "P";

            if (PlayerPrefs.HasKey(path))
            {
                switch (PlayerPrefs.GetInt(path))
                {
                    case 0:
                        total += 3;
                        break;
                    case 1:
                        total += 2;
                        break;
                    case 2:
                        total += 1;
                        break;
                }
            }
        }

        return total;
    }

    void Awake() {
        // The static survives scene loads, so the PlayerPrefs scan runs only the first time an
        // Awake finds it unset.
        if (AllStars == -1)
        {
            GetAllStars();
        }

        List<Transform> list = new List<Transform>(transform.childCount);
            
        foreach (Transform t in transform) list.Add(t);

        // Ordinal name order must line up list[m] with tournaments[m], and there must be at least
        // as many children as tournaments; e.g. "T10" sorts before "T2".
        list.Sort((x, y) => string.CompareOrdinal(x.name, y.name));


        int circuitsWithStars = 0;
        int totalCircuits = 0;
        // 1000 acts as "no locked tournament yet" and is reset so each Awake finds the minimum
        // afresh.
        NextUnlock = 1000;

        for (int m = 0; m < tournaments.Length; m++) {
            LocationText loc = LocalizationManager.GetText(tournaments[m].id);

            // Without a localization entry, the raw name is shown.
            if (loc == null) {
                tournaments[m].localizedName = tournaments[m].name;
            } else {
                tournaments[m].localizedName = loc.text;
            }

            // Locked while the global total is below the requirement; the tile shows the needed
            // count and the locked texture.
            if(AllStars<tournaments[m].starts){

                list[m].FindChild("Locked").FindChild("Need").GetComponent<TextMesh>().text = tournaments[m].starts.ToString();
                list[m].FindChild("Frame").renderer.material.mainTexture = tournamentLocked;

                // Keeps the smallest requirement among locked tournaments, e.g. locks at 10 and 25
                // stars leave NextUnlock at 10.
                if (NextUnlock > tournaments[m].starts) {
                    NextUnlock = tournaments[m].starts;
                    NexUnlockName = tournaments[m].name;
                    NexUnlockNameLoc = tournaments[m].localizedName;
                }

            }else{
                list[m].FindChild("Locked").gameObject.SetActive(false);
            }

            totalCircuits += tournaments[m].circuits.Length;
            
            // Counts circuits with a saved position of 0 to 2, that is, at least one star.
            foreach (CircuitDesc c in tournaments[m].circuits) {
                string path = tournaments[m].name + c.name + "P";
                if (PlayerPrefs.HasKey(path)) {
                    switch (PlayerPrefs.GetInt(path)) {
                        case 0:
                        case 1:
                        case 2:
                            circuitsWithStars++;
                            break;
                    }
                }
            }
        }

        // Writes only when the stored count differs.
        if (PlayerPrefs.GetInt("TUN", 0) != circuitsWithStars) {
            PlayerPrefs.SetInt("TUN", circuitsWithStars);
        }
	}
}
