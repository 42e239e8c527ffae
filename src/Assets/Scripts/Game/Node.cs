using UnityEngine;
using System.Collections.Generic;

/// <summary> Nodo del circuito: un checkpoint y los checkpoints que le siguen (atajos incluidos). </summary>
public class Node 
{
	public Collider node;		// checkpoint del nodo
	public Node [] nexts;		// nodos siguientes (calculados en RaceRanking)
	
	public Node( Collider checkpoint )
	{
		node = checkpoint;
		nexts = new Node[0];
	}
	
	/// <summary> Nodo hacia el que va un coche en esa posición que ya pasó por este nodo: este mismo si aún está por detrás de él, si no el siguiente del tramo más cercano. </summary>
	public Node GetClosestNode( Vector3 position )
	{
		Vector3 from = node.transform.position;
		Node closest = this;
		float best = float.MaxValue;
		
		foreach( Node next in nexts )
		{
			Vector3 segment = next.node.transform.position - from;
			float t = Vector3.Dot( position - from, segment ) / segment.sqrMagnitude;
			
			if( t <= 0f )
				continue; // por detrás de este nodo en este tramo
			
			float dist = ( from + segment * Mathf.Min( t, 1f ) - position ).sqrMagnitude;
			
			if( dist < best )
			{
				best = dist;
				closest = next;
			}
		}
		
		return closest;
	}
	
	/// <summary> Distancia (en unidades, no al cuadrado) recorriendo los nodos desde from hasta end por el camino más corto. </summary>
	public static float CalculateDistanceToEnd( Node from, Node end )
	{
		Dictionary<Node, float> dist = new Dictionary<Node, float>();
		List<Node> open = new List<Node>();
		
		dist[ from ] = 0f;
		open.Add( from );
		
		while( open.Count > 0 )
		{
			Node current = open[ 0 ];
			
			foreach( Node n in open )
			{
				if( dist[ n ] < dist[ current ] )
					current = n;
			}
			
			if( current == end )
				return dist[ current ];
			
			open.Remove( current );
			
			foreach( Node next in current.nexts )
			{
				float d = dist[ current ] + Vector3.Distance( current.node.transform.position, next.node.transform.position );
				float old;
				
				if( !dist.TryGetValue( next, out old ) || d < old )
				{
					dist[ next ] = d;
					
					if( !open.Contains( next ) )
						open.Add( next );
				}
			}
		}
		
		return float.MaxValue; // end no alcanzable
	}
}
