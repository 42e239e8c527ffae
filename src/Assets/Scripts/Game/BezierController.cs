using UnityEngine;
using System.Collections.Generic;

/// <summary> Calcula con curvas de Bezier los caminos del circuito de RaceRanking. </summary>
public class BezierController : MonoBehaviour 
{
	const float STEP = 1f;	// distancia aproximada entre puntos del camino
	
	public void Construct()
	{
		RaceRanking ranking = GetComponent<RaceRanking>();
		
		// checkpoints principales ordenados por nombre (como en RaceRanking)
		List<Transform> checks = new List<Transform>();
		
		if( ranking.checks != null )
		{
			foreach( Transform child in ranking.checks )
				checks.Add( child );
		}
		
		checks.Sort( ( Transform x, Transform y ) => string.CompareOrdinal( x.name, y.name ) );
		
		Vector3 [] points = new Vector3[ checks.Count ];
		
		for( int i = 0; i < points.Length; ++i )
			points[ i ] = checks[ i ].position;
		
		ranking.mainPath = Build( points, true );
		
		// atajos: desde su inicio, por sus checkpoints, hasta su fin
		foreach( RaceRanking.Shortcut shortcut in ranking.shortcuts )
		{
			points = new Vector3[ shortcut.checkPoints.Length + 2 ];
			points[ 0 ] = shortcut.start.transform.position;
			
			for( int i = 0; i < shortcut.checkPoints.Length; ++i )
				points[ i + 1 ] = shortcut.checkPoints[ i ].transform.position;
			
			points[ points.Length - 1 ] = shortcut.finish.transform.position;
			
			shortcut.path = Build( points, false );
		}
	}
	
	/// <summary> Camino suave que pasa exactamente por cada punto (cerrado: vuelve del último al primero). </summary>
	static Vector3 [] Build( Vector3 [] points, bool closed )
	{
		List<Vector3> path = new List<Vector3>();
		int segments = closed ? points.Length : points.Length - 1;
		
		for( int i = 0; i < segments; ++i )
		{
			Vector3 p0 = Point( points, i - 1, closed );
			Vector3 p1 = points[ i ];
			Vector3 p2 = Point( points, i + 1, closed );
			Vector3 p3 = Point( points, i + 2, closed );
			
			// controles tangentes a la dirección entre los vecinos (Catmull-Rom) con longitud 1/3 del tramo
			float length = Vector3.Distance( p1, p2 );
			Vector3 c1 = p1 + ( p2 - p0 ).normalized * ( length / 3f );
			Vector3 c2 = p2 - ( p3 - p1 ).normalized * ( length / 3f );
			
			int steps = Mathf.Max( 1, Mathf.CeilToInt( length / STEP ) );
			
			path.Add( p1 );
			
			for( int k = 1; k < steps; ++k )
			{
				float t = (float)k / steps;
				float u = 1f - t;
				path.Add( p1 * ( u * u * u ) + c1 * ( 3f * u * u * t ) + c2 * ( 3f * u * t * t ) + p2 * ( t * t * t ) );
			}
		}
		
		if( !closed && points.Length > 0 )
			path.Add( points[ points.Length - 1 ] );
		
		return path.ToArray();
	}
	
	static Vector3 Point( Vector3 [] points, int i, bool closed )
	{
		int n = points.Length;
		
		if( closed )
			return points[ ( i % n + n ) % n ];
		
		if( i < 0 )
			return points[ 0 ] * 2f - points[ 1 ];
		
		if( i >= n )
			return points[ n - 1 ] * 2f - points[ n - 2 ];
		
		return points[ i ];
	}
}
