using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RaceTests
{
	[Fact]
	public void RaceRunsFromCountdownToTheEndWithEveryCarPlaced()
	{
		Host.Race(laps: 2);
		List<int> countdown = new List<int>();
		int laps = 0;
		bool ended = false;
		CountdownLights cl = Object.FindObjectOfType<CountdownLights>();
		List<int> lit = new List<int>();
		GM.CountDown += n => countdown.Add(n);
		GM.CountDown += n => lit.Add((cl.red1.enabled ? 1 : 0) + (cl.red2.enabled ? 1 : 0) + (cl.orange.enabled ? 1 : 0) + (cl.green.enabled ? 1 : 0));
		GM.NewLap += () => laps++;
		GM.EndRace += () => ended = true;

		for (float t = 0; !ended && t < 120; t += Engine.frameTime)
		{
			RaceScene.HoldWheelTowardAhead();
			Engine.Frame();
		}

		Assert.True(ended);
		Assert.Equal(new[] { 3, 2, 1 }, countdown);
		Assert.Equal(new[] { 2, 3, 4 }, lit);
		Assert.True(cl == null);
		Assert.Equal(3, laps);
		Assert.Equal(3, GM.mainCar.lap);
		List<int> places = new List<int>();
		foreach (Car car in GM.cars)
		{
			Assert.True(car.AI);
			// Each car rides its own bike and rider (the player's from the saved parts, by default CHS-001, and the chosen rider).
			string parts = "";
			foreach (Transform t in car.transform.Find("BasicMoto")) parts += t.tag + " " + t.name + " ";
			Assert.Contains(car == GM.mainCar ? "CHS-001" : car.properties.chasis, parts);
			Assert.Contains("Charracter_" + (car == GM.mainCar ? RaceCharracterSelection.CharracterName : car.properties.character), parts);
			Assert.NotNull(car.anim);
			places.Add(car.properties.lastRacePos);
		}
		places.Sort();
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, places);
		Assert.Equal(GM.positionsDic[GM.mainCar], GM.mainCar.properties.lastRacePos);
	}
}
