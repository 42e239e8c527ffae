/*
 * Character picker. Each child whose name contains an underscore becomes a CharDef keyed by its
 * collider, locked unless its PlayerPrefs key equals 1. Clicking an unlocked character swaps in a
 * highlight texture and saves the choice. Clicking a locked one remembers that character and opens
 * the buy pop-up, and UnlockCharacterSeed later unlocks it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharracterSelection : MonoBehaviour 
{
	public Camera MyCam;
	public GameObject BuyPopUp;

	private Renderer back;
	private Texture backText;
	
	private Collider lastCollider;
	public CharDef lastChar;
	private Dictionary<Collider, CharDef> chars;
	
	public class CharDef
	{
		public string name{get;set;}
		public string price{get;set;}
		public bool locked{get;set;}
		public Transform priceBox {get;set;}
	};
	
	void Awake()
	{
		chars = new Dictionary<Collider, CharDef>(transform.childCount);
		foreach(Transform inChild in transform)
		{
			// The text after the first underscore is the key, so "Char_Jake" gives "Jake".
			// Children without an underscore are skipped; every other child needs a PriceBoxChar
			// child holding a PriceTextChar TextMesh.
			string[] data = inChild.name.Split('_');
			
			if(data.Length > 1)
			{
				Transform priceBox = inChild.FindChild("PriceBoxChar");
				
				CharDef charDef = new CharDef
			    {
					name = data[1],
					locked = PlayerPrefs.GetInt(data[1],0) != 1,
					priceBox = priceBox,
			        price = priceBox.FindChild("PriceTextChar").GetComponent<TextMesh>().text,
				};
				
				if(!charDef.locked)
				{
					priceBox.gameObject.SetActive(false);
					if(charDef.name.Equals(RaceCharracterSelection.CharracterName)) SelectCharacter(inChild.renderer);
				}
				
				chars.Add(inChild.collider,charDef);
			}
		}
	}
	
	private void SelectCharacter(Renderer newChar)
	{
		// Reselecting the character that is already highlighted does nothing.
		if(newChar == back) return;
		
		// On the first pick, made from Awake, there is no previous character, so nothing is saved
		// or animated.
		if(back != null)
		{
			Resources.UnloadAsset(back.material.mainTexture);
			back.material.mainTexture = backText;
			
			RaceCharracterSelection.SaveCharracter(newChar.gameObject);
			
			iTween.PunchScale(newChar.gameObject, iTween.Hash("x", .75f, "y",.75f));
		}
		
		backText = newChar.material.mainTexture;
		
		back =newChar; 
		
		// The highlight texture is the original's name with its last character replaced by "2", so
		// "Jake1" loads "Jake2".
		newChar.material.mainTexture = Resources.Load("Textures/CharactersInterface/"+backText.name.Substring(0,backText.name.Length-1)+"2", typeof(Texture))
			as Texture;
	}
	
	public void UnlockCharacterSeed()
	{
		// Works on the character stored by the last click on a locked one. The PlayerPrefs key
		// keeps it unlocked on the next Awake.
		lastChar.priceBox.gameObject.SetActive(false);
		lastChar.locked = false;
		PlayerPrefs.SetInt(lastChar.name,1);
		SelectCharacter(lastCollider.renderer);
	}
	
	void Update () 
	{
		RaycastHit Hit = new RaycastHit();
		// Mask 1024 is 1 << 10, so the ray only hits layer 10.
		if (Input.GetMouseButtonDown(0) 
			&& Physics.Raycast(MyCam.ScreenPointToRay(Input.mousePosition), out Hit, MyCam.farClipPlane, 1024) 
			&& chars.ContainsKey(Hit.collider))
		{
			if(!chars[Hit.collider].locked)
				SelectCharacter(Hit.transform.renderer);
			else
			{
				lastCollider = Hit.collider;
				lastChar = chars[Hit.collider];
				BuyPopUp.SetActive(true);
			}
		}
	}
}
