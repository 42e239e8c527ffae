// The race example: Unity's part (the circuit scene) and the player's touch; the game's scripts do the rest.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Engine.Reset();
		RaceScene.RegisterPrefabs();
		// The level is registered as a builder before LoadLevel, so loading it runs
		// RaceScene.Build, which needs the prefabs registered on the line above.
		Engine.RegisterLevel("Circuit43", () => RaceScene.Build());
		Engine.LoadLevel("Circuit43");

		GM.CountDown += n => Console.WriteLine("Countdown: " + n);
		GM.Start += () => Console.WriteLine("Go!");
		GM.NewLap += () => { if (GM.mainCar.lap < GM.laps) Console.WriteLine("Lap " + (GM.mainCar.lap + 1) + "/" + GM.laps + " at " + Chrono(GM.runningTime)); };
		bool ended = false;
		GM.EndRace += () => ended = true;

		// Runs frames until EndRace sets ended or 400 seconds of frame time pass; the wheel is
		// held before each Frame so the touch is already in place when that frame runs.
		for (float t = 0; !ended && t < 400; t += Engine.frameTime)
		{
			RaceScene.HoldWheelTowardAhead();
			Engine.Frame();
		}

		Console.WriteLine(ended ? "Race over in " + Chrono(GM.runningTime) : "The race did not end");
		// The sort works on a copy, so GM.cars keeps its own order.
		Car[] cars = (Car[])GM.cars.Clone();
		Array.Sort(cars, (a, b) => a.properties.lastRacePos.CompareTo(b.properties.lastRacePos));
		foreach (Car car in cars)
			Console.WriteLine((car.properties.lastRacePos + 1) + ". " + car.properties.character + (car == GM.mainCar ? " (you)" : ""));
	}

	static string Chrono(float t)
	{
		// For example, 83.47 seconds gives 01:23:4: whole minutes, then the whole seconds left
		// over, then the tenths digit.
		return string.Format("{0:00}:{1:00}:{2:0}", (int)(t / 60), (int)(t % 60), (int)(t * 10 % 10));
	}
}
