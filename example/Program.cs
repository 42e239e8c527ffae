// The race example: Unity's part (the circuit scene) and the player's touch; the game's scripts do the rest.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Engine.Reset();
		RaceScene.RegisterPrefabs();
		Engine.RegisterLevel("Circuit43", () => RaceScene.Build());
		Engine.LoadLevel("Circuit43");

		GM.CountDown += n => Console.WriteLine("Countdown: " + n);
		GM.Start += () => Console.WriteLine("Go!");
		GM.NewLap += () => Console.WriteLine("Lap " + (GM.mainCar.lap + 1) + "/" + GM.laps + " at " + Chrono(GM.runningTime));
		bool ended = false;
		GM.EndRace += () => ended = true;

		for (float t = 0; !ended && t < 400; t += Engine.frameTime)
		{
			RaceScene.HoldWheelTowardAhead();
			Engine.Frame();
		}

		Console.WriteLine(ended ? "Race over in " + Chrono(GM.runningTime) : "The race did not end");
		foreach (Car car in GM.cars)
			Console.WriteLine((car.properties.lastRacePos + 1) + ". " + car.properties.character + (car == GM.mainCar ? " (you)" : ""));
	}

	static string Chrono(float t)
	{
		return string.Format("{0:00}:{1:00}:{2:0}", (int)(t / 60), (int)(t % 60), (int)(t * 10 % 10));
	}
}
