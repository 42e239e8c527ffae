/*
 * Places car markers on a minimap. Start takes the X/Z bounding box of the ranking checkpoints and
 * loads a per-level texture, stretching the map to the texture's aspect ratio. Update creates one
 * marker per car on first sight. It then places each marker by normalizing the car's position
 * inside that box and interpolating between the min and max transforms.
 */
using UnityEngine;


public class MiniMapCam : MonoBehaviour {
	
	
	public GameObject minimap;
	public Transform min;
	public Transform max;
	
	private RaceRanking ranking;
	
	public GameplayManager gameplay;
	
	public Texture mainPlayerTexture;
	
	public Transform miniImage;
	
	
	// Use this for initialization
	void Start () {
	
		ranking = gameplay.GetComponent<RaceRanking>();
		cars = GM.cars;
		
		minX = float.MaxValue;
		float maxX = float.MinValue;
		minZ = float.MaxValue;
		float maxZ = float.MinValue;
		
		float offX;
		float offZ;
		
		foreach (Transform cp in ranking.checks)
		{
			offX = 0;
			offZ = 0;
			
			// Box centers are added and sphere centers subtracted. Other collider types use the
			// transform position alone.
			if(cp.collider.GetType() == typeof(BoxCollider))
			{
				BoxCollider b = cp.collider as BoxCollider;
					
				offX = b.center.x;
				offZ = b.center.z;
			}
			
			else if(cp.collider.GetType() == typeof(SphereCollider))
			{
				SphereCollider s = cp.collider as SphereCollider;
				
				offX = -s.center.x;
				offZ = -s.center.z;
			}

			
			
			float calcX = cp.position.x+offX;
			float calcZ = cp.position.z+offZ;
			
			if(calcX < minX)
			{
				minX = calcX;
			}
				
			if(calcX > maxX)
			{
				maxX = calcX;
			}
			
			if(calcZ < minZ)
			{
				minZ = calcZ;
			}
				
			if(calcZ > maxZ)
			{
				maxZ = calcZ;
			}
		}
		
		// If every checkpoint shares an X or Z value, the difference is 0 and the division in
		// Update gives infinite or NaN positions.
		diffX = maxX-minX;
		diffZ = maxZ-minZ;

		Texture tex = Resources.Load("Textures/MiniMaps/"+Application.loadedLevelName, typeof(Texture)) as Texture;
		
		if(tex != null)
		{
			miniImage.renderer.material.mainTexture = tex;
			
			float imageRatio = (float)tex.width/(float)tex.height;
		
			Vector3 lp = max.localPosition;
			// The width follows the height and aspect. For example, lp.y -2 and ratio 1.5 give
			// lp.x 3, the image centered at 1.5 and scaled to 3.6.
			lp.x = -lp.y * imageRatio;
			max.localPosition = lp;
			
			Vector3 li = miniImage.localPosition;
			li.x= lp.x*0.5f;
			miniImage.localPosition = li;
			
			Vector3 ls = miniImage.localScale;
			ls.x= lp.x+lp.x*0.2f;
			miniImage.localScale = ls;
		}
		
		else
		{
			// With no texture for this level, only the image is hidden and markers still move.
			miniImage.gameObject.SetActive(false);
		}
	}
	
	private float diffX;
	private float diffZ;
	private float minX;
	private float minZ;
	
	private Car[] cars;
	
	
	// Update is called once per frame
	void Update () {
	
		// cars comes from GM.cars in Start, and nothing is drawn while it is null.
		if(cars == null)
		{
			return;
		}
		
		foreach (Car c in cars)
		{
			if(c.minimap == null)
			{
				GameObject newMinimap = Instantiate(minimap) as GameObject;
				
				newMinimap.transform.parent = min;
				c.minimap = newMinimap.transform;
				
				// The main car's marker uses its own texture at double size.
				if(c == GM.mainCar)
				{
					newMinimap.renderer.material.mainTexture = mainPlayerTexture;
					newMinimap.transform.localScale *= 2;
				}
			}
			
			Vector3 pos = c.transform.position;
			
			// Inside the box, px and pz run from 0 to 1. For example, x 50 with minX 0 and diffX
			// 200 gives 0.25.
			float px = (pos.x-minX)/diffX;
			float pz = (pos.z-minZ)/diffZ;
			
			float mx = (max.position-min.position).x*px+min.position.x;
			// World Z maps to the map's Y, measured from max downward, so pz 0 sits at max.y and
			// pz 1 at min.y.
			float mz = (min.position-max.position).y*pz+max.position.y;
			
			Transform t = c.minimap;
			t.position = new Vector3(mx, mz, min.position.z);
		}
	}
}
