using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class RaceRanking : MonoBehaviour 
{
	/// <summary> Define cual debe ser el próximo checkpoint de un coche. </summary>
	[Serializable]
	public class Shortcut 
	{
		/// <summary> checkpoints en el atajo. </summary>
		public Transform 	checks;
		/// <summary> checkpoint de inicio del atajo. </summary>
		public Collider 	start;
		/// <summary> checkpoint de fin del atajo. </summary>
		public Collider 	finish;
		
		// ----
		
		[HideInInspector]
		/// <summary> Array con los checkPoints organizados ordenadamente (calculado al despertarse). </summary>
		public Collider [] checkPoints;
		[HideInInspector]
		/// <summary> Array con los puntos organizados ordenadamente (calculado al despertarse). </summary>
		public Vector3 [] path;
		[HideInInspector]
		/// <summary> Array con el camino principal donde vuelve el atajo. </summary>
		public Vector3 [] backPath;
		[HideInInspector]
		/// <summary> Indice del camino principal donde vuelve el atajo. </summary>
		public int backIndex;
	}
	
	Car [] cars;								// Array de coches
	Car [] positions;							// Orden de llegada a meta
	Dictionary <Car, int> positionsDic;			// Diccionario con las posiciones finales
	Collider [] checkPoints;					// Checkpoints (en orden)

	public Transform checks;					// raiz de los checkpoints
	public RaceRanking.Shortcut [] shortcuts;	// atajos

	[HideInInspector]
	public Vector3 [] mainPath;					// camino principal (calculado en BezierController)
	
	Node [] nodes;								// nodos ordenados en el circuito
	Dictionary <Collider, Node> nodesDic;		// colliders relacionados con los nodos
	Dictionary <Collider, float> nodeDist;		// distancias de cada Node
	Node endNode;								// nodo final del circuito

	public AudioClip newLapSound;
	float circuitDistance;
	
	void Awake()
	{
		// organizar los checkpoints.
		if( this.checks == null || this.checks.childCount == 0 )
		{
			checkPoints = new Collider[0];
		}
		else 
		{
			List<Collider> list = new List<Collider>( this.checks.childCount );
			
			foreach( Transform child in this.checks )
				list.Add( child.collider );
			
			// Ordinal name order defines lap order, so "check10" sorts before "check2" unless
			// numbers are zero-padded.
			list.Sort( ( Collider x, Collider y ) => string.CompareOrdinal( x.name, y.name ) );
			
			checkPoints = list.ToArray();
		}
		
		// calcular los checkpoints de los atajos
		foreach( RaceRanking.Shortcut shortcut in this.shortcuts )
		{
			// Every shortcut needs a checks root, and a null one throws here.
			List<Collider> list = new List<Collider>( shortcut.checks.childCount );
			
			foreach( Transform child in shortcut.checks )
				list.Add( child.collider );
			
			list.Sort( ( Collider x, Collider y ) => string.CompareOrdinal( x.name, y.name ) );
			
			shortcut.checkPoints = list.ToArray();
		}
		
		
		// cálculos para libres
		int numNodes =  checkPoints.Length;
		foreach( RaceRanking.Shortcut shortcut in this.shortcuts )
			numNodes += shortcut.checks.childCount;
		
		List<Node> tempNodes = new List<Node>( numNodes );
		
		for( int i = 0; i < checkPoints.Length; ++i )
			tempNodes.Add( new Node( checkPoints[ i ] ) );
		
		foreach( RaceRanking.Shortcut shortcut in this.shortcuts )
		{
			for( int i = 0; i < shortcut.checkPoints.Length; ++i )
				tempNodes.Add( new Node( shortcut.checkPoints[ i ] ) );
		}
		
		nodes = tempNodes.ToArray();
		tempNodes.Clear();
		tempNodes = null;
		
		nodesDic = new Dictionary<Collider, Node>( nodes.Length );
		
		foreach( Node n in nodes )
		{
			// Add throws on duplicates, so one collider cannot be both a main and a shortcut
			// checkpoint.
			nodesDic.Add( n.node, n );
		}
		
		foreach( Node n in nodes )
		{
			List<Collider> list = FindNextNodes( n.node );
			n.nexts = new Node[ list.Count ];
			
			for( int i = 0; i < list.Count; ++i )
			{
				n.nexts[ i ] = nodesDic[ list[ i ] ];
			}
		}
		
		// The last main checkpoint ends the distance graph. At least one main checkpoint is
		// required, or the index here is -1.
		endNode = nodesDic[ checkPoints[ checkPoints.Length - 1 ] ];
		
		nodeDist = new Dictionary<Collider, float>( nodes.Length );
		
		foreach( Node node in nodes )
		{
			nodeDist.Add( node.node, Node.CalculateDistanceToEnd( node, endNode ) );
		}

		// Full lap length, measured from the first main checkpoint.
		circuitDistance = nodeDist[ nodes[ 0 ].node ];
	
		// Stays ahead of the lines below that read mainPath and the shortcut paths.
		GetComponent<BezierController>().Construct();
	
		// checkpoints
		GM.carInCheckpoint += CarInCheckpoint;
		GM.checkPoints = this.checkPoints;
		GM.mainPath = this.mainPath;
		GM.shortcuts = this.shortcuts;

		// calcular donde se reincorpora un atajo al camino principal
		foreach( RaceRanking.Shortcut shortcut in this.shortcuts )
		{
			// Unity's Vector3 == is approximate, but the finish must still lie on a path point. A
			// later matching shortcut path overrides the main path, and with no match backPath
			// stays null.
			Vector3 finishPos = shortcut.finish.transform.position;
			
			for( int i = 0; i < mainPath.Length; ++i )
			{
				if( finishPos == mainPath[ i ] )
				{
					shortcut.backPath = mainPath;
					shortcut.backIndex = i;
					break;
				}
			}
			
			foreach( RaceRanking.Shortcut nshortcut in this.shortcuts )
			{
				if( shortcut == nshortcut )
					continue;
					
				for( int i = 0; i < nshortcut.path.Length; ++i )
				{
					if( finishPos == nshortcut.path[ i ] )
					{
						shortcut.backPath = nshortcut.path;
						shortcut.backIndex = i;
						break;
					}
				}
			}
		}
	}
	
	void OnDestroy()
	{
		GM.checkPoints = null;
		GM.carInCheckpoint -= CarInCheckpoint;
		
		GM.positions = null;
		// Clears the same dictionary this component filled in Start.
		GM.positionsDic.Clear();
		GM.positionsDic = null;

		GM.mainPath = null;
		GM.shortcuts = null;
	}

	void Start()
	{
		cars = GM.cars;
		// The initial ranking follows GM.cars order, so GM.cars must be set before Start.
		positions = new Car[ cars.Length ];
		positionsDic = new Dictionary<Car, int>( cars.Length );

		for( int i = 0; i < cars.Length; ++i )
		{
			positionsDic.Add( positions[ i ] = cars[ i ], i );
		}
		
		GM.positions = positions;
		GM.positionsDic = positionsDic;
	}
	
	void Update()
	{
		int numAI = 0;
		float aIDist = 0;
		
		// obtener las posiciones de carrera.
		foreach( Car car in cars )
		{
			if( car.lastCollider == null )
				continue;
			
			// Cars that have passed no checkpoint yet keep their old distToEnd.
			Node closestNode = nodesDic[ car.lastCollider ].GetClosestNode( car.transform.position );
			car.distToEnd = nodeDist[ closestNode.node ] + Vector3.Distance( car.transform.position, closestNode.node.transform.position );

			if( car.AI )
			{
				numAI++;
				// Total progress: with circuit 1000, distToEnd 400 and lap 2, this gives 600 +
				// 2000 = 2600.
				aIDist += car.distAcc = circuitDistance - car.distToEnd + circuitDistance * car.lap;
			}
		}
		
		// aIDist becomes the AI mean here, and both uses below rely on that.
		GM.medDistAI = aIDist = numAI > 0 ? aIDist / numAI : 0;
		
		float jDist = circuitDistance - GM.mainCar.distToEnd + circuitDistance * GM.mainCar.lap;
		// A player 30 ahead of the AI mean gives (30 - 8) * 0.01 = 0.22, clamped to 0.2.
		GM.aIVelMulti = Mathf.Clamp( ( jDist - aIDist - 8.0f ) * 0.01f, -0.5f, 0.2f );

		foreach( Car car in cars )
		{
			if( car.AI )
				car.distAcc = Mathf.Clamp( ( aIDist - car.distAcc ) * 0.005f, -0.3f, 0.1f );
		}
		
		// More laps rank first, then less distance left. Array.Sort is not stable, so tied cars
		// may swap.
		System.Array.Sort( positions, ( a,b ) => {
			if( a.lap > b.lap )
				return -1;

			if( a.lap < b.lap )
				return 1;

			return a.distToEnd.CompareTo( b.distToEnd );
		} );
		
		for( int i = 0; i < positions.Length; ++i )
		{
			positionsDic[ positions[ i ] ] = i;
		}
	}

	void CarInCheckpoint( Car car, Collider coll )
	{
		// Colliders outside the look-ahead list are ignored, including repeat entries into the
		// same checkpoint.
		if( !car.nextCheckPoints.Contains( coll ) )
			return; // atajo
		
		car.nextCheckPoints.Clear();
		car.nextCheckPoints = null; // por si hubiera un componente que lo referenciara
		// Looks two steps ahead, so a car that misses one checkpoint still registers at the next.
		car.nextCheckPoints = FindNextNodes( coll, 0, 2 );

		car.lastCollider = coll;

		// A lap is counted every time the first main checkpoint is entered, including the first
		// pass.
		if( checkPoints[ 0 ] == coll )
		{
			if( car == GM.mainCar )
			{
				if( GM.NewLap != null )
					GM.NewLap();
				
				audio.PlayOneShot( newLapSound );
			}
			
			car.lap++;
		}
	}

	List<Collider> FindNextNodes( Collider coll )
	{
		return FindNextNodes( coll, 0, 1 );
	}
	
	/// <summary>
	/// Returns null once level reaches maxLevel. The last main checkpoint wraps to the first, and
	/// the last shortcut checkpoint leads to its finish. Deeper results are inserted at the front,
	/// and duplicates are kept.
	/// </summary>
	List<Collider> FindNextNodes( Collider coll, int level, int maxLevel )
	{
		if( level >= maxLevel )
			return null;

		List<Collider> next = new List<Collider>();
		
		for( int i = 0; i < checkPoints.Length; ++i )
		{
			if( coll == checkPoints[ i ] )
			{
				i++;
				
				if( i >= checkPoints.Length )
					i = 0;
				
				next.Add( checkPoints[ i ] );
				break;
			}
		}
		
		foreach( RaceRanking.Shortcut shortcut in this.shortcuts )
		{
			if( coll == shortcut.start )
			{
				next.Add( shortcut.checkPoints[ 0 ] );
			}
			
			for( int i = 0; i < shortcut.checkPoints.Length; ++i )
			{
				if( coll == shortcut.checkPoints[ i ] )
				{
					i++;
					
					if( i >= shortcut.checkPoints.Length )
					{
						next.Add( shortcut.finish );
					}
					else
					{
						next.Add( shortcut.checkPoints[ i ] );
					}
				}
			}
		}

		level++;

		List< List<Collider> > recursiveNext = new List< List<Collider> >( next.Count );
		
		foreach( Collider nCollider in next )
		{
			recursiveNext.Add( FindNextNodes( nCollider, level, maxLevel ) );
		}
		
		foreach( List<Collider> lnext in recursiveNext )
		{
			if( lnext != null )
				next.InsertRange( 0, lnext );
		}
		
		return next;
	}
}
