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
		GM.CountDown += n => countdown.Add(n);
		GM.NewLap += () => laps++;
		GM.EndRace += () => ended = true;

		for (float t = 0; !ended && t < 120; t += Engine.frameTime)
		{
			RaceScene.HoldWheelTowardAhead();
			Engine.Frame();
		}

		Assert.True(ended);
		Assert.Equal(new[] { 3, 2, 1 }, countdown);
		Assert.Equal(3, laps);
		Assert.Equal(3, GM.mainCar.lap);
		List<int> places = new List<int>();
		foreach (Car car in GM.cars)
		{
			Assert.True(car.AI);
			places.Add(car.properties.lastRacePos);
		}
		places.Sort();
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, places);
		Assert.Equal(GM.positionsDic[GM.mainCar], GM.mainCar.properties.lastRacePos);
	}
}
