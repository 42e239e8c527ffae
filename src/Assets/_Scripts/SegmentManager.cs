/*
 * Holds the item segments that register through the static AddSegment before Start runs. Start
 * orders them along GM's main path by nearest path index, keeps them in an array and clears the
 * static list. On each GM.NewLap, every segment is refilled at random with a coin layout, a power
 * layout or nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class SegmentManager : MonoBehaviour {
	
	public GameObject[] segmentCoins;
	public GameObject[] segmentPower;
	
	private static List<ItenSegment> segments = null;
	private ItenSegment[] seg;
	
	void Awake()
	{
		GM.NewLap += NewLap;
	}
	
	void Start()
	{
		if(segments == null) return;
		
		foreach(ItenSegment it in segments)
		{
			it.closestPoint = AITarget.FindClosestIndexOnMainPath(it.transform.position);
		}
		
		segments.Sort(delegate(ItenSegment x, ItenSegment y) 
		{
			return x.closestPoint.CompareTo(y.closestPoint);
		});
		
		seg = segments.ToArray();
		segments.Clear();
		segments = null;
	}
	
	void OnDestroy()
	{
		seg = null;
		GM.NewLap -= NewLap;
	}
	
	public static void AddSegment(ItenSegment seg)
	{
		if(segments == null)
		{
			segments = new List<ItenSegment>();
		}
		segments.Add(seg);
	}
	
	private void NewLap()
	{
		if(seg == null) return;
		
		int lastType = 0; // 0 empty, 1 coins, 2 power
		int probabilityCoin = 50;
		int probabilityPower = 50;
		
		foreach(ItenSegment it in seg)
		{
			it.Clear();			
			
			// The roll decides coins below probabilityCoin. It decides power in the next 50
			// values, unless the previous segment held power. For example, with probabilityCoin
			// 30, rolls 0–29 give coins, 30–79 give power and 80–99 give nothing.
			int roll = Random.Range(0, 100);
			if(roll < probabilityCoin)
			{
				it.SetSegment(segmentCoins[Random.Range(0, segmentCoins.Length)]);
				if(lastType == 1)
				{
					// Each coin segment that follows another lowers the coin threshold by 20 for
					// the next roll, from 50 to 30 to 10. A coin segment after a non-coin one
					// resets it to 50.
					probabilityCoin -= 20;
				}
				else
				{
					probabilityCoin = 50;
				}
				
				lastType = 1;
			}
			else if(roll < probabilityCoin + probabilityPower && lastType != 2)
			{
				it.SetSegment(segmentPower[Random.Range(0, segmentPower.Length)]);
				lastType = 2;
			}
			else
			{
				lastType = 0;
			}
		}
	}
}
