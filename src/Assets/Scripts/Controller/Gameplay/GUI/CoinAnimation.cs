/*
 * For each collected coin, spawns a coin at the matching point of the interface camera and tweens
 * it to dest. When the tween finishes it plays coinClip, and the copy is destroyed just after the
 * half-second tween. Each pickup also plays the next clip of a back-and-forth sequence through
 * coins.
 */
using UnityEngine;

public class CoinAnimation : MonoBehaviour {

	public GameObject coin;
	public Transform dest;
	public Camera interfaceCam;

	public AudioSource audiosSources;
	public AudioClip coinClip;
	public AudioClip[]coins;

    int coinIndex;
    float lastCoinTime;
    int dir = 1;
	// Use this for initialization
	void Awake () {
		GM.GotCoin += GotCoin;
	}

	void OnDestroy ()
	{
		GM.GotCoin -= GotCoin;
	}
	void GotCoin (GameObject obj)
	{
		if(!gameObject.activeInHierarchy)
			return;

		// Projects the coin through the active camera to the screen, then back into the interface
		// camera's world at depth 9.5.
		Vector3 screenSpace = Camera.allCameras[GM.GetCamIndex].WorldToScreenPoint(obj.transform.position);
		screenSpace.z = 9.5f;
		Vector3 pos = interfaceCam.ScreenToWorldPoint(screenSpace);

		GameObject anim = Instantiate(coin,pos, Quaternion.identity)as GameObject;

		iTween.MoveTo(anim, iTween.Hash("position",dest.transform.position-Vector3.back,"easetype",iTween.EaseType.easeOutQuart,"time",.5f,"oncomplete","AudioAddCoin","oncompletetarget",gameObject));
		iTween.ScaleTo(anim, iTween.Hash("scale",obj.transform.localScale*2,"easetype",iTween.EaseType.easeOutQuart,"time",.5f));
		Destroy(anim, .51f);
        // lastCoinTime changes only here, so the sequence goes back to clip 0 once more than 2
        // seconds have passed since the last reset.
        if (Time.time - lastCoinTime > 2)
        {
            coinIndex = 0;
            lastCoinTime = Time.time;
        }
		audiosSources.PlayOneShot(coins[coinIndex],1);
		
		coinIndex+=dir;
		// The index bounces between the ends. With 4 clips it runs 0,1,2,3,2,1,0,1 and so on.
		if(coinIndex>=coins.Length)
		{
            coinIndex = coins.Length - 2;
            dir = -1;
		}
        if (coinIndex < 0)
        {
            coinIndex = 1;
            dir = 1;
        }
	}

	void AudioAddCoin ()
	{
		audiosSources.PlayOneShot(coinClip);
	}
}
