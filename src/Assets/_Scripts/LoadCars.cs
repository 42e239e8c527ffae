/*
 * Before a race, copies each car's VehicleProperties into its speed and force fields and builds
 * its visuals under the child "BasicMoto". The player's car uses the player's saved customization
 * and the selected character, defaulting to "Jake". Other cars use their own chassis, exhaust,
 * wheels and character. The night variant is used only when the current circuit says so.
 */
using UnityEngine;

public class LoadCars : MonoBehaviour
{
	private Car[] cars;
	
	void Start()
	{
		cars = GM.cars;
		
		if(RaceCharracterSelection.CharracterName == null || RaceCharracterSelection.CharracterName.Length < 1) {
			RaceCharracterSelection.CharracterName = "Jake";
		}
		
		foreach(Car c in cars)
		{
			VehicleProperties vp = c.properties;
			
			c.maxVel = vp.speed;
			c.force = vp.acceleration;
			
			c.turboVel = vp.turboSpeed;
			c.turboForce = vp.turboAcceleration;
			
			Transform bm = c.transform.FindChild("BasicMoto");
			
			if(c == GM.mainCar)
			{
				CustomizeVehicle.LoadCustom(bm, GM.currentCircuit != null ? GM.currentCircuit.night : false);
				c.anim = RaceCharracterSelection.LoadCharracter(bm);						
				continue;
			}
			
			LoadVehicle.LoadCustom(bm, vp.chasis, vp.escape, vp.wheels, GM.currentCircuit != null ? GM.currentCircuit.night : false);
			c.anim = LoadCharracter(bm, vp.character);
		}
	}
	
	/// <summary>
	/// Loads the gameplay model for a character from Resources under "Charracters/". It wraps the
	/// model in a parent placed at the model's MasterPivot. The parent goes under the bike at
	/// pivot_master's local position, at half scale and with a fixed rotation. Returns the model's
	/// Animation.
	/// </summary>
	public static Animation LoadCharracter(Transform Moto, string name) 
	{
		Transform pivot = Moto.FindChild("pivot_master");
		
		GameObject go = Instantiate(Resources.Load("Charracters/" + name + "_Gameplay")) as GameObject;
		if(go == null) return null;
		
		Transform newMaster = go.transform.FindChild("MasterPivot");
		
		GameObject father = Instantiate(new GameObject("Charracter_" + name), newMaster.position, newMaster.rotation) as GameObject;
		go.transform.parent = father.transform;
		father.transform.parent = Moto;
		father.transform.localPosition = pivot.localPosition;
		father.transform.localScale /= 2;
		father.transform.localEulerAngles = new Vector3(270, 90, 0);
		
		return go.animation;
	}
}
