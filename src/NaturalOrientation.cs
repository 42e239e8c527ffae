/*
 * Holds orientation and rotation codes as static ints. The undefined and zero-rotation entries
 * default to 0.
 */
using UnityEngine;

public class NaturalOrientation : MonoBehaviour {
	
	public enum TypeOrientation
	{
		LANDSCAPE,
		PORTRAIT
	}
	
	
	public static int ORIENTATION_UNDEFINED;
    public static int ORIENTATION_PORTRAIT  =1;
    public static int ORIENTATION_LANDSCAPE =2;
    public static int ROTATION_0;
    public static int ROTATION_180  =2;
    public static int ROTATION_270  =3;
    public static int ROTATION_90   =1;
}
