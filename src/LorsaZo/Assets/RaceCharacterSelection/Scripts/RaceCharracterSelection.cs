/*
 * Saves the chosen rider name and later spawns that rider's gameplay model on a bike.
 */
using UnityEngine;

public class RaceCharracterSelection : MonoBehaviour {
	public static string CharracterName;
	
	public static void SaveCharracter (GameObject character) {
		// The name is the text after the first underscore, so an object named "Rider_Blue" stores
		// "Blue"; a name with no underscore throws an index error.
		string[] parts = character.name.Split(new char[1] {'_'});
		CharracterName = parts[1];
		PlayerPrefs.SetString("SelectedChar", CharracterName);
		GA.API.Design.NewEvent("Torneo:Personajes:" + CharracterName);
	}
	
	public static Animation LoadCharracter (Transform Moto) {
		// Reads the static name, not PlayerPrefs, so it returns null until SaveCharracter has run.
		if(string.IsNullOrEmpty(CharracterName)) return null;
		
		GameObject newChara = Instantiate(Resources.Load("Charracters/" + CharracterName + "_Gameplay")) as GameObject;
		
		// Null also when the instantiated object is not a GameObject.
		if(newChara == null) return null;
		
		Transform MasterPivot = Moto.FindChild("pivot_master");
		Transform CharPivot = newChara.transform.FindChild("MasterPivot");
		
		// A holder placed at the model's MasterPivot wraps the model so it can be moved, scaled
		// and rotated as one.
		GameObject holder = Instantiate(new GameObject("Charracter_" + CharracterName), CharPivot.position, CharPivot.rotation) as GameObject;
		
		newChara.transform.parent = holder.transform;
		holder.transform.parent = Moto;
		// Positioned at the bike's pivot_master local position, halved in size and turned to a
		// fixed angle.
		holder.transform.localPosition = MasterPivot.localPosition;
		holder.transform.localScale /= 2;
		holder.transform.localEulerAngles = new Vector3(270, 90, 0);
		return newChara.animation;
	}
}
