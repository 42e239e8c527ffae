/*
 * Copies the toSync text into this TextMesh every LateUpdate; with no source set, the component
 * removes itself.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class SyncText : MonoBehaviour 
{
	public TextMesh toSync;
	private TextMesh text;

	void Awake()
	{
		if(this.toSync == null)
		{
			Destroy(this);
			return;
		}
		this.text = this.GetComponent<TextMesh>();
	}

	void LateUpdate()
	{
		this.text.text = this.toSync.text;
	}
}
