using UnityEngine;

/// <summary>
/// Tap-to-buy on the item the swipe control has centred. A tap freezes swiping and punches the buy
/// and cancel buttons; pressing either button of that same item resumes swiping.
/// </summary>
public class ItemStore : MonoBehaviour 
{
	enum Item
	{
		Normal,
		Buy,
	}
	private Item MyState;
	public Swipe MySwipe;
	public SwipeControl MySwipeControl;
	private GameObject MyItem;
	private Vector3 MouseCurrentPos;
	
	void Update()
	{
		//Se verifica el estado de el item
		if(MyState == Item.Normal)
		{
			//si se aprieta el click izq se verificara si el mouse tienen contacto con el item
			if(Input.GetMouseButtonDown(0))
			{
				// The item is always the one at the swipe control's current index.
				MyItem = MySwipe.objs[MySwipeControl.currentValue].gameObject;
				if(RaycastImpact(MyItem.collider))
				{
					MouseCurrentPos = Input.mousePosition;
				}
			}
			//si se suelta el click izq y el pointer cumple con el raycast shootin y su pos es igual a la inicial
			//Se le quita el swipe a el item y se animaran sus botones mover ambos botones con pas y asi
			if(Input.GetMouseButtonUp(0))
			{
				// The positions must match exactly, so any pointer movement between press and
				// release counts as a swipe, not a tap. The saved position is then reset to zero.
				if(RaycastImpact(MyItem.collider) && Input.mousePosition == MouseCurrentPos)
				{
					MySwipe.enabled = false;
					MySwipeControl.enabled = false;
					iTween.PunchScale(MyItem.transform.FindChild("btnBuy").gameObject, iTween.Hash("x", 0.15f, "y", 0.15f, "islocal", true));
					iTween.PunchScale(MyItem.transform.FindChild("btnCancel").gameObject, iTween.Hash("x", 0.15f, "y", 0.15f, "islocal", true));
					MyState = Item.Buy;
				}
				MouseCurrentPos = Vector3.zero;
			}
		}
		//si el estado del item es clickeable se espera que se de click para selecionarsxe los botones.
		else if(MyState == Item.Buy)
		{
			if(Input.GetMouseButtonDown(0))
			{
				Ray RayShoot = Camera.main.ScreenPointToRay(Input.mousePosition);
    			RaycastHit Hit;
				if(Physics.Raycast(RayShoot, out Hit, 20.0f))
				{
					if(Hit.transform.name == "btnBuy" || Hit.transform.name == "btnCancel")
					{
						// The parent check ignores buy or cancel buttons belonging to other items
						// that the ray may hit.
						if(Hit.transform.parent == MyItem.transform)
						{
							iTween.PunchScale(Hit.transform.gameObject, iTween.Hash("x", 0.15f, "y", 0.15f, "islocal", true));
							MySwipe.enabled = true;
							MySwipeControl.enabled = true;
							MyState = Item.Normal;
						}
					}
				}
			}
		}
	}

	//this function returns if the pointer has collide with the collider of this object
	private bool RaycastImpact(Collider _Collider)
	{
		// Casts from Camera.main and reaches at most 20 units.
		Ray RayShoot = Camera.main.ScreenPointToRay(Input.mousePosition);
    	RaycastHit Hit;
		if(_Collider.Raycast(RayShoot, out Hit, 20.0f))
			return true;
		else
			return false;
	}
}
