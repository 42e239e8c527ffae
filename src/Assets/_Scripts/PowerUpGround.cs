/*
 * Base type for dropped power-ups; by default, Activate does nothing and returns null.
 */
using UnityEngine;

public class PowerUpGround : MonoBehaviour
{
	public virtual PowerUpActive Activate(Car car)
	{
		return null;
	}
}
