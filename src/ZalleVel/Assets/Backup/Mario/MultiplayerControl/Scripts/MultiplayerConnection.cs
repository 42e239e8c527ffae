/*
 * Steps through a three-stage multiplayer menu: connection type, then game type, then player
 * joining. On each left click Update raycasts against the buttons of the current stage only and
 * starts a coroutine that fades the current group out, shows and fades in the next group, and
 * disables the old group after the 0.25 second fade. The JoinCharracters stage has no click
 * handling here.
 */
using UnityEngine;
using System.Collections;

public class MultiplayerConnection : MonoBehaviour {
	[HideInInspector]
	public Propieties MultState;
	public enum Propieties {
		TypeConnection,
		TypeGame,
		JoinCharracters
	}
	
	public Camera IfaceCam;
	public Collider btnWiFi;
	public Collider btnBluetooth;
	public Collider btnJoinGame;
	public Collider btnCreateGame;
	
	private void Update () {
		if(Input.GetMouseButtonDown(0)) {
			if(MultState == Propieties.TypeConnection) {
				if(RaycastImpact(btnWiFi)) {
					StartCoroutine(Connection("WiFi"));
				}	else if (RaycastImpact(btnBluetooth)) {
					StartCoroutine(Connection("Bluetooth"));
				}
			} else if (MultState == Propieties.TypeGame) {
				if(RaycastImpact(btnJoinGame)) {
					StartCoroutine(TypeOfGame("Join"));
				} else if(RaycastImpact(btnCreateGame)) {
					StartCoroutine(TypeOfGame("Create"));
				}
			}
		}
	}
	
	IEnumerator Connection (string Conn) {
		// The state changes before the fade so later clicks are matched against the next stage's
		// buttons.
		MultState = Propieties.TypeGame;
		Transform TypeConnection = transform.FindChild("TypeConnection");
		Transform TypeGame = transform.FindChild("TypeGame");
		foreach(Transform child in TypeConnection) {
			iTween.ColorTo(child.gameObject, iTween.Hash("a", 0, "time", 0.25f));
		}
		TypeGame.gameObject.SetActive(true);
		foreach(Transform child in TypeGame) {
			// Children start fully transparent so the fade to alpha 1 is visible.
			child.renderer.material.color = new Color(1, 1, 1, 0);
			iTween.ColorTo(child.gameObject, iTween.Hash("a", 1, "time", 0.25f));
		}
		yield return new WaitForSeconds(0.25f);
		TypeConnection.gameObject.SetActive(false);
	}
	
	IEnumerator TypeOfGame (string Type) {
		MultState = Propieties.JoinCharracters;
		Transform TypeGame = transform.FindChild("TypeGame");
		Transform JoinCharracters = transform.FindChild("JoinCharracters");
		foreach(Transform child in TypeGame) {
			iTween.ColorTo(child.gameObject, iTween.Hash("a", 0, "time", 0.25f));
		}
		JoinCharracters.gameObject.SetActive(true);
		foreach(Transform child in JoinCharracters) {
			child.renderer.material.color = new Color(1, 1, 1, 0);
			iTween.ColorTo(child.gameObject, iTween.Hash("a", 1, "time", 0.25f));
		}
		yield return new WaitForSeconds(0.25f);
		TypeGame.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Casts a ray from IfaceCam through the mouse against this one collider only, up to 20 units,
	/// so other colliders in the way don't block the hit.
	/// </summary>
	private bool RaycastImpact (Collider _Col) {
		RaycastHit _Hit;
		Ray _Ray = IfaceCam.ScreenPointToRay(Input.mousePosition);
		if(_Col.Raycast(_Ray, out _Hit, 20)) {
			return true;
		}
		return false;
	}
}
