/*
 * Shows the power-up icon for one side of the screen in response to GM.SetPowerUpIcon. An icon
 * whose side differs from GM.lastTouchSide hides itself. The matching icon resets, and a negative
 * index leaves it hidden. Otherwise it shows the icon's texture after GM.POWERUP_WAIT, with an
 * elastic scale-in. Clicking it or pressing Jump calls Disappear, which uses the player's power-up
 * and scales the icon out.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BasicButton))]
public class PowerUpIcon : MonoBehaviour
{
	private BasicButton button;	
	private Vector3 oScale;
	
	public bool left = true;
	
	public AudioClip gotPU;
	public AudioClip randomDone;
	
	void Awake()
	{
		button = GetComponent<BasicButton>();
		button.onClick += Disappear;
		GM.SetPowerUpIcon += SetPowerUpIcon;
	}
	
	void Start()
	{
		oScale = transform.localScale;
		renderer.enabled = false;
		renderer.material.mainTexture = null;
		collider.enabled = false;
		
		transform.localScale = Vector3.zero;
	}
	
	void OnDestroy()
	{
		GM.SetPowerUpIcon -= SetPowerUpIcon;
		button.onClick -= Disappear;
	}
	
	void Update()
	{
		if(Input.GetButtonDown("Jump"))
		{
			Disappear();
		}
	}
	
	void SetPowerUpIcon(int index)
	{
		// Inactive icons ignore the event and cannot start coroutines.
		if(!gameObject.activeInHierarchy) return;
		
		if(GM.lastTouchSide != left)
		{
			renderer.enabled = false;
			renderer.material.mainTexture = null;
			collider.enabled = false;
			return;
		}
		
		// Clears any icon or pending animation before a new result is shown.
		OutAnimationComplete();
		StopAllCoroutines();
		
		if(index < 0) return;
		
		StartCoroutine(Anim(index));
		
		audio.PlayOneShot(gotPU);
	}
	
	private IEnumerator Anim(int index)
	{
		yield return new WaitForSeconds(GM.POWERUP_WAIT);
		
		audio.PlayOneShot(randomDone);
		
		collider.enabled = true;
		
		renderer.enabled = true;
		// The index must be valid for GM.powerUpsImages.
		renderer.material.mainTexture = GM.powerUpsImages[index];
		
		transform.localScale = Vector3.zero;
        iTween.ScaleTo(gameObject, iTween.Hash("scale", oScale, "time", 0.2f, "easetype", iTween.EaseType.easeOutElastic));
	}
	
	private void Disappear()
	{
		GM.mainCar.UsePowerUp();
		
		// The icon is hidden by OutAnimationComplete only when the scale-out finishes.
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", iTween.EaseType.easeInElastic, "oncomplete", "OutAnimationComplete"));
		collider.enabled = false;
	}
	
	private void OutAnimationComplete()
	{
		collider.enabled = false;
		renderer.enabled = false;
		renderer.material.mainTexture = null;
		
	}
}
