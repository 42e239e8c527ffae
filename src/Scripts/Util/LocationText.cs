/*
 * Holds one localized text and the id it was read under.
 */
using UnityEngine;

public class LocationText
{
	public string id;
	public string text;

	public LocationText(string id, string text)
	{
		this.id = id;
		this.text = text;
	}
}
