// Stand-in of GameAnalytics (GA): the design events the game sends, kept in a list for tests to read.
using System.Collections.Generic;

public static class GA
{
	public static class API
	{
		public static class Design
		{
			public class Event
			{
				public string Name;
				public float Value;
				public bool HasValue;
			}

			public static readonly List<Event> Events = new List<Event>();

			public static void NewEvent(string eventName)
			{
				Events.Add(new Event { Name = eventName });
			}

			public static void NewEvent(string eventName, float eventValue)
			{
				Events.Add(new Event { Name = eventName, Value = eventValue, HasValue = true });
			}

			public static void Clear()
			{
				Events.Clear();
			}
		}
	}
}
