using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static helpers that swap chassis, exhaust and wheel parts on a bike hierarchy by tag and name
/// prefix. The chosen type is saved in PlayerPrefs only when that type's int flag equals 1.
/// </summary>
public class CustomizeVehicle : MonoBehaviour {

	private static string OldWheels;
	private static string OldChasis;
	private static string OldEscape;
	
	public static string MyWheels;
	public static string MyChasis;
	public static string MyEscape;
	
	public enum CodePart
	{
		WHL,
		CHS,
		ESC
	}
	
	private static CodePart Code;
	
	private static Vector3[] PartsStartPosition;
	private static Dictionary<string, int> dc;
	// Almacena las posiciones originales antes de animar las partes (Esto es para resetear las posiciones de las partes cuando se reinicie la corrida).
	public static void GetPartsOriginalPos(Transform Parent)
	{
		// Se crea un Array del tamaño de la cantidad de partes que tiene el carro (Children del objeto), + una que guarda la posicion del padre (Que contiene a todas las partes menos los "pivot").
		PartsStartPosition = new Vector3[Parent.childCount + 1];
		
		// Slots 0 to childCount-1 hold each direct child's local position and the last slot holds
		// the parent's, so the array has childCount+1 entries.
		for (int i=0; i<PartsStartPosition.Length-1; i++)
		{
			PartsStartPosition[i] = Parent.GetChild(i).localPosition;	// Guarda las posiciones de los pivot.
		}
			PartsStartPosition[PartsStartPosition.Length-1] = Parent.localPosition;		// Guarda la posicion del padre que guarda todo.
	}
	
	// Resetea las posiciones de las partes
	public static void SetPartsOriginalPos(Transform Parent)
	{
		// Assumes GetPartsOriginalPos ran on this same Parent with the same child count and order,
		// since child i gets back the position stored at index i.
		for (int i=0; i<PartsStartPosition.Length-1; i++)
		{
			// The tween is stopped before the position is written, or a running punch would keep
			// moving the part on the next frame.
			iTween.Stop(Parent.GetChild(i).gameObject);			// Detiene cualquier tween que este corriendo en ese momento.
			Parent.GetChild(i).localPosition = PartsStartPosition[i];	// Vuelve a posicionar las partes a su posisión original.
		}
		
		iTween.Stop(Parent.gameObject);			// Detiene cualquier tern que este corriendo en ese momento.
		Parent.localPosition = PartsStartPosition[PartsStartPosition.Length-1];	// Resetea a la posición inicial del padre que agrupa a la Moto.
		
	}
	
	
	
	//Saber qué ruedas están instaladas en el objeto Moto.
	public static void CatchOldWheels(Transform Parent)	// Atrapa las ruedas antiguas.
	{
		// Wheels sit one level down, under each pivot, so both levels are walked; only the first
		// wheel found is recorded.
		foreach (Transform pivots in Parent)
		{					// Utiliza el Transform padre de las ruedas (Pivot) para saber cual es el actual.
			foreach (Transform childs in pivots)
			{	// Se utiliza para acceder a los hijos de los pivot y ver cuales son las actuales.
				if (AnalizePart(childs.tag,CodePart.WHL))
				{		// Utiliza AnalizePart para ver si la parte es la que estamos buscando.
					// Cutting at '_' drops the side suffix, e.g. "WHL-001_FR" gives "WHL-001",
					// which Wheels then extends with "_FR" or "_BK".
					string[] parts = childs.tag.Split('_');	// Capturamos la información del Tag.
					OldWheels = parts[0];		// Cuano la encuentra manda a guardar el Type.
					return;
				}
			}
		}
	}
	
	public static void ReturnWheels(Transform Parent)
	{
		Wheels(Parent,OldWheels,false);
	}
	
	
	
	
	// Lo mismo que para las ruedas.
	// Captura la Antigua Chasis
	public static void CatchOldChasis(Transform Parent)
	{
		foreach (Transform childs in Parent)
		{
			if (AnalizePart(childs.tag,CodePart.CHS))
			{
				// The whole tag is kept, so a chassis tag must equal its resource name under
				// Moto/Parts/Chasis.
				OldChasis = childs.tag;
				return;
			}
		}
	}
	
	public static void ReturnChasis(Transform Parent)
	{
		Chasis(Parent,OldChasis,false);
	}
	
	
	
	// Captura el Antiguo Escape
	public static void CatchOldEscape(Transform Parent)
	{
		foreach (Transform childs in Parent)
		{
			if (AnalizePart(childs.tag,CodePart.ESC))
			{
				OldEscape = childs.tag;
				return;
			}
		}
	}
	
	public static void ReturnEscape(Transform Parent)
	{
		Escape(Parent,OldEscape,false);
	}
	
	//**********************************************************************************//
	
	//Instanciar
	
	
	// Instancia nueva chasis
	public static void Chasis(Transform Parent, string TypeChasis, bool _Animation, bool lights=false)
	{
		Transform pivot_master = Parent.FindChild("pivot_master");	// Accede al Transform donde esta almacenada la posicion para la chasis. Este "Global"
		
		foreach (Transform childs in Parent)
		{
			if (AnalizePart(childs.tag,CodePart.CHS))
			{
				// Destroy is deferred to the end of the frame, so the old chassis is still a child
				// of Parent for the rest of this call.
				Destroy(childs.gameObject);		// Destroza la chasis anterior.
			}
		}
		
		GameObject NewPart = Instantiate(Resources.Load(@"Moto/Parts/Chasis/"+TypeChasis),pivot_master.position,pivot_master.rotation) as GameObject;
		Vector3 sc = NewPart.transform.localScale;
		
		NewPart.transform.parent = Parent;
		// Assigning parent keeps the world position, so the local position is set again to match
		// pivot_master inside Parent.
		NewPart.transform.localPosition = pivot_master.localPosition;
		
		Transform GoNewManu = NewPart.transform.FindChild("manubrio");	// Ubica "manubrio" dentro del prefab.
		// The old handlebar is found before the new one is moved under Parent, so the name search
		// cannot return the new one.
		Transform GoOldManu = FindThisPart("manubrio",Parent).transform;	// Ubica "manubrio" dentro de la moto.
		
		// The handlebar lives directly under Parent, not under the chassis, so replacing the
		// chassis does not remove it and the old one is destroyed below.
		GoNewManu.parent = Parent;				// Padre definitivo.
		// Escape and Wheels write this same local position; the three must stay equal or the
		// handlebar jumps when another part changes.
		GoNewManu.localPosition = new Vector3(0.3412605f, 0.4374467f, -0.05524467f);		// Antigua posición.
		GoNewManu.localScale = GoOldManu.localScale;			// Misma escala que la moto original.
		
		Destroy(GoOldManu.gameObject);		// Elimina el "Manubrio" de la moto original.
		
		if (_Animation)
		{
		// FindThisPart returns null when no name matches, so the bike needs children named ESC,
		// Armason, amortiguadores and motor for these punches.
		GameObject[]Animate = new GameObject[]
		{
				FindThisPart("ESC",Parent),							// [0], [L] En orden para acceder a las partes de la moto.
			FindThisPart("Armason",Parent), 						// [1], [L]
			FindThisPart("amortiguadores",Parent), 					// [2], [L]
			GoNewManu.gameObject,									// [3], [G] Manubrio capturado en GoNewManu.
			FindThisPart("motor",Parent)						// [4], [L]
		};

		
		iTween.PunchPosition(Animate[0],iTween.Hash(				// Modifica las posiciones de cada parte temporalmente.
							"z",-0.1f,
							"islocal",true,
							"time",0.75f,
							"delay",0.1f));
							
		iTween.PunchPosition(Animate[1],iTween.Hash(	
							"z",-0.1f,
							"islocal",true,
							"time",0.75f,
							"delay",0.1f));
							
		iTween.PunchPosition(Animate[2],iTween.Hash(	
							"z",-0.1f,
							"islocal",true,
							"time",0.75f,
							"delay",0.1f));
							
		iTween.PunchPosition(Animate[3],iTween.Hash(	
							"z",-0.1f,
							"islocal",true,
							"time",0.75f,
							"delay",0.1f));
							
		iTween.PunchPosition(Animate[4],iTween.Hash(			
							"y",-0.1f,
							"islocal",true,
							"time",0.75f,
							"delay",0.1f));
		
		iTween.PunchRotation(FindThisPart("pivot_rueda_DI",Parent).transform.GetChild(0).gameObject,	// Para las partes que rotan.
							iTween.Hash(
							"y",10,
							"islocal",true,
							"time",0.75f,
							"delay",0.1f));
		
		iTween.PunchRotation(FindThisPart("pivot_rueda_DR",Parent).transform.GetChild(0).gameObject,
							iTween.Hash(
							"y",10,
							"islocal",true,
							"time",0.75f,
							"delay",0.1f));
		
		iTween.PunchRotation(FindThisPart("pivot_rueda_TI",Parent).transform.GetChild(0).gameObject,
							iTween.Hash(
							"y",10,
							"islocal",true,
							"time",0.75f,
							"delay",0.1f));
		
		iTween.PunchRotation(FindThisPart("pivot_rueda_TD",Parent).transform.GetChild(0).gameObject,
							iTween.Hash(
							"y",10,
							"islocal",true,
							"time",0.75f,
							"delay",0.1f));

		// Movimiento global de la moto.
		iTween.PunchPosition(Parent.gameObject,iTween.Hash(
							"x",-0.05f,
							"islocal",true,
							"time",0.75f));

		// The chassis starts flat on z and tilted: subtracting Vector3.left (-1,0,0) times 60 adds
		// 60 degrees on x, and both tween back over 0.25 seconds.
		NewPart.transform.localScale = new Vector3(sc.x,sc.y,0);	// Para animación a la chasis y deja modificar la escala y.
		// Efecto de salto.
		NewPart.transform.localEulerAngles -= Vector3.left*60f;
		
		// iTween para cada parte que salta.
		iTween.ScaleTo(NewPart , iTween.Hash("z",sc.z,"islocal",true,"time",0.25f));
		iTween.RotateTo(NewPart , iTween.Hash("x",0,"islocal",true,"time",0.25f));

		}else{
			// Reparenting can change localScale to keep the world scale, so the prefab's own scale
			// is written back.
			NewPart.transform.localScale = sc;		// Escala ya ajustada para que no se modifique y cuando haya jump.
		}
		
		foreach (Transform childs in NewPart.transform)
		{
			if (childs.name.Equals("light_vehicle")){
				childs.gameObject.SetActive(lights);
			}
		}
		
		// PlayerPrefs.GetInt gives 0 for a missing key, so a type whose flag is not 1 is shown but
		// not saved as the choice.
		if (PlayerPrefs.GetInt(TypeChasis) == 1)
		{
		PlayerPrefs.SetString("MyChasis",TypeChasis);	// Chasis que se ha cambiado.
		}
		
	}
	
	// Instancia nuevo escape.
	public static void Escape(Transform Parent, string TypeEscape, bool _Animation)
	{
		foreach (Transform childs in Parent)
		{
			if (AnalizePart(childs.tag,CodePart.ESC))
			{
				Destroy(childs.gameObject);		// Destroza el escape anterior.
			}
		}
		Transform pivot_master = Parent.FindChild("pivot_master");
		
		GameObject NewPart = Instantiate(Resources.Load(@"Moto/Parts/Escape/"+TypeEscape),pivot_master.position,pivot_master.rotation) as GameObject;
		Vector3 sc = NewPart.transform.localScale;
		
		NewPart.transform.parent = Parent;
		
		if (_Animation)
		{
		
		GameObject[]Animate = new GameObject[]
		{FindThisPart("CHS",Parent),							// [0], [L] En orden para acceder a las partes de la moto.
		FindThisPart("Armason",Parent), 						// [1], [L]
		FindThisPart("amortiguadores",Parent),					// [2], [L]
		FindThisPart("manubrio",Parent)							// [3], [L]
		};
		
		
		
		// Chassis and handlebar are snapped to their rest positions first, so the punch starts
		// from rest even if an earlier tween left them displaced.
		Animate[0].transform.localPosition = Parent.FindChild("pivot_master").localPosition; // Para reiniciar la posición local de la chasis.
		Animate[3].transform.localPosition = new Vector3(0.3412605f, 0.4374467f, -0.05524467f);

		iTween.PunchPosition(Animate[0],iTween.Hash(				// Modifica las posiciones de cada parte temporalmente.
							"y",0.1f,
							"islocal",true,
							"time",0.75f));
							
		iTween.PunchPosition(Animate[1],iTween.Hash(	
							"z",0.1f,
							"islocal",true,
							"time",0.75f));
							
		iTween.PunchPosition(Animate[2],iTween.Hash(	
							"z",0.1f,
							"islocal",true,
							"time",0.75f));
							
		iTween.PunchPosition(Animate[3],iTween.Hash(	
							"z",0.1f,
							"islocal",true,
							"time",0.75f));
		
		iTween.PunchRotation(FindThisPart("pivot_rueda_DI",Parent).transform.GetChild(0).gameObject,	// Para las partes que rotan.
							iTween.Hash(
							"y",45,
							"islocal",true,
							"time",0.75f));
		
		iTween.PunchRotation(FindThisPart("pivot_rueda_DR",Parent).transform.GetChild(0).gameObject,
							iTween.Hash(
							"y",45,
							"islocal",true,
							"time",0.75f));
		
		iTween.PunchRotation(FindThisPart("pivot_rueda_TI",Parent).transform.GetChild(0).gameObject,
							iTween.Hash(
							"y",45,
							"islocal",true,
							"time",0.75f));
		
		iTween.PunchRotation(FindThisPart("pivot_rueda_TD",Parent).transform.GetChild(0).gameObject,
							iTween.Hash(
							"y",45,
							"islocal",true,
							"time",0.75f));
		
		iTween.PunchPosition(Parent.gameObject,iTween.Hash(
							"x",-0.125f,
							"islocal",true,
							"time",0.75f));

		NewPart.transform.localScale = new Vector3(sc.x,sc.y,0);
		
		iTween.ScaleTo(NewPart , iTween.Hash("z",sc.z,"islocal",true,"time",0.25f));
		}else{
			NewPart.transform.localScale = sc;		// Escala ya ajustada para que no se modifique y cuando haya jump.
			
		}
		
		if (PlayerPrefs.GetInt(TypeEscape) == 1)
		{
		PlayerPrefs.SetString("MyEscape",TypeEscape);	// Escape que se ha cambiado.
		}
		
	}
	
	// Instancia nuevas ruedas
	public static void Wheels(Transform Parent, string TypeWheel, bool _Animation)
	{
		// Every wheel-tagged grandchild is destroyed, then each pivot with a known name gets a new
		// wheel; pivots with other names are skipped.
		foreach (Transform pivots in Parent)
		{			// Aca se quitan las ruedas anteriores.
			foreach (Transform childs in pivots)
			{
				if (AnalizePart(childs.tag,CodePart.WHL))
				{
					Destroy(childs.gameObject);		// Elimina la rueda anterior.
				}
				
				
			}		// Fin del foreach
			
			switch (pivots.name)				// Recupera el nombre del padre.
			{
			
			case "pivot_rueda_DI":				// Si el nombre del padre es "pivot_rueda_DI"
			
				GameObject GO1 = Instantiate(Resources.Load(@"Moto/Parts/Wheels/"+TypeWheel+"_FR"),pivots.position,pivots.rotation) as GameObject;	// Instancia el objeto en la posición adecuada.
				// Left-side pivots negate the whole scale to mirror the wheel, e.g. (1,1,1)
				// becomes (-1,-1,-1). The scale is read before parenting, so it is the prefab's
				// own.
				Vector3 sc1 = GO1.transform.localScale*-1; // Guarda la escala de la rueda para la animación de spawn.
				
				GO1.transform.parent = pivots;		// Asigna el padre a la posición para que se pueda rotar y mantenga animaciones (LocalSpace).
				
				GO1.transform.localScale = Vector3.zero;	// Hace que el objeto no sea visible con la escala cero.
				
				if (_Animation)
				{
					iTween.ScaleTo(GO1,iTween.Hash(
					"scale",sc1,			//	Una vez que la posición se todo 0 pasa a ser tamaño 1.
					"islocal",true,
					"time",0.350f,
					"easetype",iTween.EaseType.easeOutElastic
					));
				}else{
					GO1.transform.localScale = sc1;		// Escala ya ajustada para que no se modifique y cuando haya jump.
				}
				
				break;
				
			case "pivot_rueda_DR":
				GameObject GO2 = Instantiate(Resources.Load(@"Moto/Parts/Wheels/"+TypeWheel+"_FR"),pivots.position,pivots.rotation) as GameObject;	// Instancia el objeto en la posición adecuada.
				Vector3 sc2 = GO2.transform.localScale;		// Guarda la escala de la rueda para la animación de spawn.
				
				GO2.transform.parent = pivots;		// Asigna el padre a la posición para que se pueda rotar y mantenga animaciones (LocalSpace).
				
				GO2.transform.localScale = Vector3.zero;	// Hace que el objeto no sea visible con la escala cero.
				
			if (_Animation)
			{				
				iTween.ScaleTo(GO2,iTween.Hash(
				"scale",sc2,			//	Una vez que la posición se todo 0 pasa a ser tamaño 1.
				"islocal",true,
				"time",0.350f,
				"easetype",iTween.EaseType.easeOutElastic
				));
			}else{
				GO2.transform.localScale = sc2;		// Escala ya ajustada para que no se modifique y cuando haya jump.
			}
				
				break;
				
			case "pivot_rueda_TD":
				GameObject GO3 = Instantiate(Resources.Load(@"Moto/Parts/Wheels/"+TypeWheel+"_BK"),pivots.position,pivots.rotation) as GameObject;		// Instancia el objeto en la posición adecuada.
				Vector3 sc3 = GO3.transform.localScale;		// Guarda la escala de la rueda para la animación de spawn.
				
				GO3.transform.parent = pivots;		// Asigna el padre a la posición para que se pueda rotar y mantenga animaciones (LocalSpace).
				
				GO3.transform.localScale = Vector3.zero;	// Hace que el objeto no sea visible con la escala cero.
				
			if (_Animation)
			{					
				iTween.ScaleTo(GO3,iTween.Hash(
				"scale",sc3,			//	Una vez que la posición se todo 0 pasa a ser tamaño 1.
				"islocal",true,
				"time",0.35f,
				"easetype",iTween.EaseType.easeOutElastic
				));
			}else{
				GO3.transform.localScale = sc3;		// Escala ya ajustada para que no se modifique y cuando haya jump.
			}
				
				break;
				
			case "pivot_rueda_TI":
				GameObject GO4 = Instantiate(Resources.Load(@"Moto/Parts/Wheels/"+TypeWheel+"_BK"),pivots.position,pivots.rotation) as GameObject;	// Instancia el objeto en la posición adecuada.
				Vector3 sc4 = GO4.transform.localScale*-1; // Guarda la escala de la rueda para la animación de spawn.
				
				GO4.transform.parent = pivots;		// Asigna el padre a la posición para que se pueda rotar y mantenga animaciones (LocalSpace).
				
				GO4.transform.localScale = Vector3.zero;	// Hace que el objeto no sea visible con la escala cero.
				
			if (_Animation)
			{				
				iTween.ScaleTo(GO4,iTween.Hash(
				"scale",sc4,			//	Una vez que la posición se todo 0 pasa a ser tamaño 1.
				"islocal",true,
				"time",0.35f,
				"easetype",iTween.EaseType.easeOutElastic
				));
			}else{
				GO4.transform.localScale = sc4;		// Escala ya ajustada para que no se modifique y cuando haya jump.
			}
				
				break;
			
			default:
				break;
			}
		}
		
		if (PlayerPrefs.GetInt(TypeWheel) == 1)
		{
		PlayerPrefs.SetString("MyWheels",TypeWheel);	// Rueda que se ha cambiado.
		}
		
		
		// The body punch runs after the wheels are rebuilt, and Animate needs children named CHS,
		// Armason, amortiguadores, manubrio and ESC.
		if (_Animation)
		{	
		GameObject[]Animate = new GameObject[]
		{
				FindThisPart("CHS",Parent),						// [0], [L] En orden para acceder a las partes de la moto.
			FindThisPart("Armason",Parent), 					// [1], [L]
			FindThisPart("amortiguadores",Parent),				// [2], [L]
			FindThisPart("manubrio",Parent),				// [3], [L]
			FindThisPart("ESC",Parent)							// [4], [L]
		};
		
		
		Animate[0].transform.localPosition = Parent.FindChild("pivot_master").localPosition;// Para reiniciar la posición local de la chasis.
		Animate[3].transform.localPosition = new Vector3(0.3412605f, 0.4374467f, -0.05524467f);
		
		iTween.PunchPosition(Animate[0],iTween.Hash(				// Modifica las posiciones de cada parte temporalmente.
							"y",0.25f,
							"islocal",true,
							"time",1f));
							
		iTween.PunchPosition(Animate[1],iTween.Hash(	
							"z",0.25f,
							"islocal",true,
							"time",1f));
							
		iTween.PunchPosition(Animate[2],iTween.Hash(	
							"z",0.25f,
							"islocal",true,
							"time",1f));
							
		iTween.PunchPosition(Animate[3],iTween.Hash(	
							"z",0.25f,
							"islocal",true,
							"time",1f));
		
		iTween.PunchPosition(Animate[4],iTween.Hash(			
							"y",0.25f,
							"islocal",true,
							"time",1f));
		}
		
	}
	
	private static void StopiTweens(GameObject[] Objs)
	{
		foreach (GameObject objects in Objs)
		{
			iTween.Stop(objects);
		}
	}
	
	// **************************** Temporales *********************** //
	
	// Para acceder les partes seleccionadas antes. (Ej: Entrar a la Chasis anterior.
	// Devuelve un GameObject
	private static GameObject FindThisPart(string PartName, Transform Patern)
	{
		
		// Matches the child name up to the first '-', e.g. "CHS-002" matches "CHS". Only direct
		// children are searched, the first match in child order wins, and null is returned when
		// none match.
		foreach (Transform child in Patern)	// Buscaba child en todas las partes de la moto usando a Patern como padre (Cosas en unos pivot_master).
		{
			string[] sp = child.name.Split('-');	// Captura los nombres de las partes para encontrar la que hay que reemplazar.
			if (sp[0] == PartName)
			{
				return (child.gameObject);		// Cuando tiene éxito devuelve la parte de la moto.
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Compares the tag's text before the first '-' with the enum name, e.g. "WHL-001_FR" gives
	/// "WHL"; a tag with no '-' is compared whole.
	/// </summary>
	private static bool AnalizePart(string Tag, CodePart Cod)
	{
		string[] parts = Tag.Split('-');
		if (parts[0] == Cod.ToString())
		{
			return true;
		}else{
			return false;
		}
	}
	
	/// <summary>
	/// GetString returns an empty string for a missing key, and an empty saved value falls back to
	/// the 001 part of that kind.
	/// </summary>
	public static void LoadCustom(Transform Moto, bool lights = false)
	{
		MyChasis 	= PlayerPrefs.GetString("MyChasis");
		MyEscape 	= PlayerPrefs.GetString("MyEscape");
		MyWheels 	= PlayerPrefs.GetString("MyWheels");
		
		if (string.IsNullOrEmpty(MyChasis)) Chasis(Moto,"CHS-001",false,lights);
		else Chasis(Moto,MyChasis,false,lights);
		
		if (string.IsNullOrEmpty(MyEscape)) Escape(Moto,"ESC-001",false);
		else Escape(Moto,MyEscape,false);
		
		if (string.IsNullOrEmpty(MyWheels)) Wheels(Moto,"WHL-001",false);
		else Wheels(Moto,MyWheels,false);
		
		Resources.UnloadUnusedAssets();
	}
}
