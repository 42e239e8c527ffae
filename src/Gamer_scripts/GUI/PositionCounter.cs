using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class PositionCounter : MonoBehaviour 
{

	private TextMesh text;
	private string positions;
	private int lastPos = -1;
	// Use this for initialization
	void Start () 
	{
		this.text = this.GetComponent<TextMesh>();
		positions = "/" + GM.cars.Length;
	}
	
	// Update is called once per frame
	void Update () 
	{
		int i = GM.GetPosition(GM.mainCar);

		if(this.lastPos != i)
		{
			// The position is shown one-based: i = 0 with 8 cars reads "1/8". The text is rebuilt
			// only when i changes.
			this.text.text = ((this.lastPos = i) + 1) + positions;
		}
	}
}
