/*
 * Swaps the chassis, exhaust and wheel models on a motorbike hierarchy by loading prefabs from
 * Resources and parenting them under the bike root or its wheel pivots, optionally with iTween
 * punch, scale and rotate effects. Parts are recognised by the text before the first '-' in their
 * tag or name, through AnalizePart and FindThisPart. The Catch methods record the part now fitted
 * in static fields that the matching Return method reads to re-fit it, so a Catch call has to come
 * before its Return. LoadCustom fits a whole saved set without animation, using the 001 part of a
 * kind when its name is empty or null.
 */
using UnityEngine;

public class LoadVehicle : MonoBehaviour {

	#region Code

	/// <summary>
	/// Each name is compared, through ToString, with the tag prefix before the first '-', so
	/// "WHL-001" matches WHL.
	/// </summary>
	enum CodePart
	{
		WHL,
		CHS,
		ESC
	}

	#endregion

	#region Atrri

	static CodePart Code;										// Codigo de la parte
	/// <summary>
	/// The Old fields are static and shared by every caller; each is written by its Catch method
	/// and read by its Return method.
	/// </summary>
	static string OldWheels;									// Tipo de Ruedas
	static string OldChasis;									// Tipo de Chasis
	static string OldEscape;									// Tipo de Escape

	static string MyWheels;										// Tipo de Ruedas que yo utilizo
	static string MyChasis;										// Tipo de Chasis que yo utilizo
	static string MyEscape;										// Tipo de Escape que yo utilizo

	#endregion

	#region StaticMethods

	/// <summary>
	/// Searches the grandchildren (wheel models under their pivots) and stops at the first wheel
	/// tag; a tag like "X_FR" stores "X", the base name that Wheels later suffixes again.
	/// </summary>
	public static void CatchOldWheels( Transform Parent )
	{
		foreach( Transform T in Parent )
		{
			foreach( Transform r in T )
			{
				if( AnalizePart( r.tag , CodePart.WHL ) )
				{
					string [] chain = r.tag.Split('_');
					OldWheels = chain[0];
					return;
				}
			}
		}
	}

	public static void ReturnWheels( Transform Parent )
	{
		Wheels( Parent , OldWheels , false );
	}

	/// <summary>
	/// Stores the whole tag, because Chasis appends it directly to the resource path, so the tag
	/// has to equal the prefab name.
	/// </summary>
	public static void CatchOldChasis( Transform Parent )
	{
		foreach( Transform r in Parent )
		{
			if( AnalizePart( r.tag , CodePart.CHS ) )
			{
				OldChasis = r.tag;
				return;
			}
		}
	}

	public static void ReturnChasis( Transform Parent )
	{
		Chasis( Parent , OldChasis , false );
	}

	public static void CatchOldEscape( Transform Parent )
	{
		foreach( Transform r in Parent )
		{
			if( AnalizePart( r.tag , CodePart.ESC ) )
			{
				OldEscape = r.tag;
				return;
			}
		}
	}

	public static void ReturnEscape( Transform Parent )
	{
		Escape( Parent , OldEscape , false );
	}

	/// <summary>
	/// Destroys any direct child tagged CHS, spawns the new chassis at pivot_master, and moves the
	/// new prefab's handlebar onto the bike root in place of the old one.
	/// </summary>
	public static void Chasis( Transform Parent , string TypeChasis , bool _Animation , bool lights = false )
	{
		foreach( Transform G in Parent )
		{
			if( AnalizePart( G.tag , CodePart.CHS ) )
			{
				Destroy( G.gameObject );
			}
		}

		// Each Escape and Chasis call needs a pivot_master child under the bike root.
		Transform PivotMaster = Parent.FindChild("pivot_master");

		GameObject Temp = Instantiate( Resources.Load( "Moto/Parts/Chasis/" + TypeChasis ) , PivotMaster.position , PivotMaster.rotation ) as GameObject;

		Transform tempManubrio = Temp.transform.FindChild("manubrio");
		var tScale = tempManubrio.transform.localScale;

		// The old handlebar is looked up before the new one is reparented, so this finds the
		// fitted one whose local position and scale are copied.
		Transform Manubrio = FindThisPart( "manubrio" , Parent ).transform;

		tempManubrio.parent = Parent;
		tempManubrio.localPosition = Manubrio.localPosition;
		tempManubrio.localScale = Manubrio.localScale;

		Destroy( Manubrio.gameObject );

		// Read before reparenting: setting parent keeps the world pose, which can change
		// localScale, so the prefab scale is captured first and restored below.
		tScale = Temp.transform.localScale;

		Temp.transform.parent = Parent;

		if( _Animation )
		{
			// Gives the neighbouring parts a short backward punch and the wheels a small spin so
			// the body appears to react to the new chassis.
			GameObject[] parts = new GameObject[ 5 ] { FindThisPart( "ESC" , Parent ) , FindThisPart( "Armason" , Parent ) , FindThisPart( "amortiguadores" , Parent ) , FindThisPart( "manubrio" , Parent ) , FindThisPart( "motor", Parent) };

			iTween.PunchPosition( parts[ 0 ] , iTween.Hash( "z" , -0.1f , "islocal" , true , "time" , 0.75f , "delay" , 0.1f ) );
			iTween.PunchPosition( parts[ 1 ] , iTween.Hash( "z" , -0.1f , "islocal" , true , "time" , 0.75f , "delay" , 0.1f ) );
			iTween.PunchPosition( parts[ 2 ] , iTween.Hash( "z" , -0.1f , "islocal" , true , "time" , 0.75f , "delay" , 0.1f ) );
			iTween.PunchPosition( parts[ 3 ] , iTween.Hash( "z" , -0.1f , "islocal" , true , "time" , 0.75f , "delay" , 0.1f ) );
			iTween.PunchPosition( parts[ 4 ] , iTween.Hash( "y" , -0.1f , "islocal" , true , "time" , 0.75f , "delay" , 0.1f ) );

			iTween.PunchRotation( FindThisPart( "pivot_rueda_DI" , Parent ).transform.GetChild(0).gameObject , iTween.Hash( "y" , 10 , "islocal" , true , "time" , 0.75f , "delay" , 0.1f ) );
			iTween.PunchRotation( FindThisPart( "pivot_rueda_DR" , Parent ).transform.GetChild(0).gameObject , iTween.Hash( "y" , 10 , "islocal" , true , "time" , 0.75f , "delay" , 0.1f ) );
			iTween.PunchRotation( FindThisPart( "pivot_rueda_TI" , Parent ).transform.GetChild(0).gameObject , iTween.Hash( "y" , 10 , "islocal" , true , "time" , 0.75f , "delay" , 0.1f ) );
			iTween.PunchRotation( FindThisPart( "pivot_rueda_TD" , Parent ).transform.GetChild(0).gameObject , iTween.Hash( "y" , 10 , "islocal" , true , "time" , 0.75f , "delay" , 0.1f ) );

			iTween.PunchPosition( Parent.gameObject , iTween.Hash( "x" , -0.05f , "islocal" , true , "time" , 0.75f ) );

			// Starts flattened on z and tilted 60 degrees on x (subtracting Vector3.left adds to
			// x), then grows and straightens back within 0.25 s.
			Temp.transform.localScale = new Vector3(tScale.x , tScale.y , 0);
			Temp.transform.localEulerAngles -= (Vector3.left * 60);
			iTween.ScaleTo(Temp, iTween.Hash("z" , tScale.z , "islocal" , true , "time", 0.25f) );
			iTween.RotateTo(Temp, iTween.Hash("x" , 0, "islocal" , true , "time" , 0.25f));

		}
		else
		{
			Temp.transform.localScale = tScale;
		}
		// Only direct children named light_vehicle are switched, on when lights is true and off
		// otherwise.
		foreach(Transform Light in Temp.transform)
		{
			if(Light.name.Equals("light_vehicle"))
			{
				Light.gameObject.SetActive(lights);
			}
		}
	}

	/// <summary>
	/// Same replace-and-spawn flow as Chasis for the exhaust, without the handlebar swap or lights.
	/// </summary>
	public static void Escape( Transform Parent , string TypeEscape , bool _Animation )
	{
		foreach( Transform G in Parent )
		{
			if( AnalizePart( G.tag , CodePart.ESC ) )
			{
				Destroy( G.gameObject );
			}			
		}

		Transform PivotMaster = Parent.FindChild("pivot_master");

		GameObject Temp = Instantiate( Resources.Load( "Moto/Parts/Escape/" + TypeEscape ) , PivotMaster.position , PivotMaster.rotation ) as GameObject;

		var tScale = Temp.transform.localScale;

		Temp.transform.parent = Parent;

		if( _Animation )
		{
			GameObject[] parts = new GameObject[ 4 ] { FindThisPart( "CHS" , Parent ) , FindThisPart( "Armason" , Parent ) , FindThisPart( "amortiguadores" , Parent ) , FindThisPart( "manubrio" , Parent) };

			iTween.PunchPosition( parts[ 0 ] , iTween.Hash( "y" , 0.1f , "islocal" , true , "time" , 0.75f ) );
			iTween.PunchPosition( parts[ 1 ] , iTween.Hash( "z" , 0.1f , "islocal" , true , "time" , 0.75f ) );
			iTween.PunchPosition( parts[ 2 ] , iTween.Hash( "z" , 0.1f , "islocal" , true , "time" , 0.75f ) );
			iTween.PunchPosition( parts[ 3 ] , iTween.Hash( "z" , 0.1f , "islocal" , true , "time" , 0.75f ) );

			iTween.PunchRotation( FindThisPart( "pivot_rueda_DI" , Parent ).transform.GetChild(0).gameObject , iTween.Hash( "y" , 45 , "islocal" , true , "time" , 0.75f ) );
			iTween.PunchRotation( FindThisPart( "pivot_rueda_DR" , Parent ).transform.GetChild(0).gameObject , iTween.Hash( "y" , 45 , "islocal" , true , "time" , 0.75f ) );
			iTween.PunchRotation( FindThisPart( "pivot_rueda_TI" , Parent ).transform.GetChild(0).gameObject , iTween.Hash( "y" , 45 , "islocal" , true , "time" , 0.75f ) );
			iTween.PunchRotation( FindThisPart( "pivot_rueda_TD" , Parent ).transform.GetChild(0).gameObject , iTween.Hash( "y" , 45 , "islocal" , true , "time" , 0.75f ) );

			iTween.PunchPosition( Parent.gameObject , iTween.Hash( "x" , -0.125f, "islocal" , true , "time" , 0.75f ) );

			// The exhaust starts flat on z and stretches to its prefab depth in 0.25 s.
			Temp.transform.localScale = new Vector3(tScale.x , tScale.y , 0);
			iTween.ScaleTo(Temp, iTween.Hash("z" , tScale.z , "islocal" , true , "time", 0.25f) );
		}
		else
		{
			Temp.transform.localScale = tScale;
		}

	}

	/// <summary>
	/// Walks each child of the bike root, removes wheel-tagged models below it, and for the four
	/// known pivots spawns the front (_FR) or back (_BK) variant of TypeWheel; other children only
	/// lose their wheel models.
	/// </summary>
	public static void Wheels( Transform Parent , string TypeWheel , bool _Animation )
	{
		foreach( Transform T in Parent )
		{
			foreach(Transform r in T)
			{
				if( AnalizePart( r.tag , CodePart.WHL ) )
				{
					Destroy( r.gameObject );
				}
			}

			switch( T.name )
			{
				case "pivot_rueda_DI":
					
					GameObject Temp = Instantiate( Resources.Load( "Moto/Parts/Wheels/" + TypeWheel + "_FR" ) , T.position , T.rotation ) as GameObject;
					// The DI and TI pivots get the prefab scale negated on all axes, mirroring
					// those wheels against the DR and TD sides.
					Vector3 tScale =  Temp.transform.localScale * -1;

					Temp.transform.parent = T;
					// Starts at zero so the animated branch can spring it up to full size in 0.35
					// s.
					Temp.transform.localScale = Vector3.zero;

					if( _Animation )
					{
						iTween.ScaleTo(Temp , iTween.Hash( "scale" , tScale , "islocal" , true , "time" , 0.35f , "easetype" , iTween.EaseType.spring ) );
					}
					else
					{
						Temp.transform.localScale = tScale;
					}
					break;

				case "pivot_rueda_DR":
					
					GameObject Temp1 = Instantiate( Resources.Load( "Moto/Parts/Wheels/" + TypeWheel + "_FR" ) , T.position , T.rotation ) as GameObject;
					Vector3 tScale1 =  Temp1.transform.localScale;

					Temp1.transform.parent = T;
					Temp1.transform.localScale = Vector3.zero;


					if( _Animation )
					{
						iTween.ScaleTo(Temp1 , iTween.Hash( "scale" , tScale1 , "islocal" , true , "time" , 0.35f , "easetype" , iTween.EaseType.spring ) );
					}
					else
					{
						Temp1.transform.localScale = tScale1;
					}
					break;

				case "pivot_rueda_TD":
					
					GameObject Temp2 = Instantiate( Resources.Load( "Moto/Parts/Wheels/" + TypeWheel + "_BK" ) , T.position , T.rotation ) as GameObject;
					Vector3 tScale2 =  Temp2.transform.localScale;


					Temp2.transform.parent = T;
					Temp2.transform.localScale = Vector3.zero;

					if( _Animation )
					{
						iTween.ScaleTo(Temp2 , iTween.Hash( "scale" , tScale2 , "islocal" , true , "time" , 0.35f , "easetype" , iTween.EaseType.spring ) );
					}
					else
					{
						Temp2.transform.localScale = tScale2;
					}
					break;

				case "pivot_rueda_TI":
					
					GameObject Temp3 = Instantiate( Resources.Load( "Moto/Parts/Wheels/" + TypeWheel + "_BK" ) , T.position , T.rotation ) as GameObject;
					Vector3 tScale3 =  Temp3.transform.localScale * -1;

					Temp3.transform.parent = T;
					Temp3.transform.localScale = Vector3.zero;


					if( _Animation )
					{
						iTween.ScaleTo(Temp3 , iTween.Hash( "scale" , tScale3 , "islocal" , true , "time" , 0.35f , "easetype" , iTween.EaseType.spring ) );
					}
					else
					{
						Temp3.transform.localScale = tScale3;
					}
					break;
			}
		}

		if( _Animation )
		{
			// After all wheels are placed, the body parts bounce upward over 1.5 s.
			GameObject[] parts = new GameObject[ 5 ] { FindThisPart( "CHS" , Parent ) , FindThisPart( "Armason" , Parent ) , FindThisPart( "amortiguadores" , Parent ) , FindThisPart( "manubrio" , Parent ) , FindThisPart( "ESC" , Parent ) };

			iTween.PunchPosition( parts[ 0 ] , iTween.Hash( "y" , 0.25f , "islocal" , true , "time" , 1.5f ) );
			iTween.PunchPosition( parts[ 1 ] , iTween.Hash( "z" , 0.25f , "islocal" , true , "time" , 1.5f ) );
			iTween.PunchPosition( parts[ 2 ] , iTween.Hash( "z" , 0.25f , "islocal" , true , "time" , 1.5f ) );
			iTween.PunchPosition( parts[ 3 ] , iTween.Hash( "z" , 0.25f , "islocal" , true , "time" , 1.5f ) );
			iTween.PunchPosition( parts[ 4 ] , iTween.Hash( "y" , 0.25f , "islocal" , true , "time" , 1.5f ) );
		}
	}

	#endregion

	#region PrivateMethods

	static void StopiTweens( GameObject[] Objs )
	{
		foreach( GameObject G in Objs )
			iTween.Stop( G );
	}

	/// <summary>
	/// Returns the first direct child whose name before the first '-' equals PartName, or null; a
	/// clone named "CHS-001(Clone)" matches "CHS".
	/// </summary>
	static GameObject FindThisPart( string PartName , Transform Patern )
	{
		foreach( Transform T in Patern )
		{
			string[] c = T.name.Split('-');
			if( c[ 0 ] == PartName ) 
			{
				return T.gameObject;
			}
		}

		return null;
	}

	/// <summary>
	/// Splits on '-' and tests only the first piece, so "ESC-002" is an exhaust while "Untagged"
	/// matches no code.
	/// </summary>
	static bool AnalizePart( string Tag , CodePart Cod )
	{
		string[] Chain = Tag.Split('-');
				
		if( Chain[0] == Cod.ToString() )
		{
			return true;
		}

		return false;
	}

	#endregion

	#region CustomMoto

	/// <summary>
	/// Fits chassis, exhaust and wheels in that order with no animation, remembering the requested
	/// names in the My fields; an empty or null name loads the 001 part of that kind.
	/// </summary>
	public static void LoadCustom(Transform Moto, string chasis, string escape, string wheels, bool lights)
	{
		MyChasis = chasis;
		MyEscape = escape;
		MyWheels = wheels;
		if(MyChasis == string.Empty || MyChasis == null)
		{
			Chasis(Moto, "CHS-001", false, lights);
		}else{
			Chasis(Moto, MyChasis, false, lights);
		}
		if(MyEscape == string.Empty || MyEscape == null)
		{
			Escape (Moto,  "ESC-001", false);
		}else{
			Escape (Moto,  MyEscape, false);
		}
		if (MyWheels == string.Empty || MyWheels == null)
		{
			Wheels (Moto,  "WHL-001", false);
		}else{
			Wheels (Moto,  MyWheels, false);
		}

	}

	#endregion

}
