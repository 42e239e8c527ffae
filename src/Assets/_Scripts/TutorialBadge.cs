/*
 * Shows this object only when the given tournament name exactly equals tournamentName; otherwise
 * hides it.
 */
using UnityEngine;

public class TutorialBadge : MonoBehaviour {
    public string tournamentName = "Training Cup";

    public void tutorialDetection(string tourn) {
        if (tourn == tournamentName) {
            gameObject.SetActive(true);
        } else {
            gameObject.SetActive(false);
        }
    }
}
