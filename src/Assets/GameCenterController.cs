/*
 * An empty component with no fields and no methods.
 */
using UnityEngine;
 
public class GameCenterController : MonoBehaviour {
 
}
