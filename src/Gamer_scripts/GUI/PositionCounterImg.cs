/*
 * Shows the main car's race position as a texture from GM.positionImages, swapping it and punching
 * the scale only when the position changes.
 */
using UnityEngine;

public class PositionCounterImg : MonoBehaviour {
	private string positions;
	private int lastPos = -1;
	private Texture[] images;
    private Vector3 oScale;

	// Use this for initialization
	void Start () 
	{
        images = GM.positionImages;
        oScale = transform.localScale;
    }
	
	// Update is called once per frame
	void Update () 
	{
		int i = GM.GetPosition(GM.mainCar);

		if(this.lastPos != i)
		{
            // Clamped, so positions past the end of the image list reuse the last image.
            int j = Mathf.Clamp(this.lastPos = i, 0, images.Length - 1);
            renderer.material.mainTexture = images[j];

			iTween.Stop(gameObject);
            transform.localScale = oScale;
            iTween.PunchScale(gameObject, Vector3.one * 0.5f, 1);
		}
	}
}
