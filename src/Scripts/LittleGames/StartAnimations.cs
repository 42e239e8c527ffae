/*
 * Flies the camera through an intro before a race and then hands control back. Each child of
 * animationMain, in name order, supplies a PosStart/PosEnd pair, and the camera moves and turns
 * from start to end for each pair in turn. After the last pair it orbits the main car, then End
 * hides the skip button, raises GM.EndStartAnimation and re-enables the cam component. The skip
 * button jumps straight to End. The GM.Start and GM.EndRace handlers crossfade the intro, game and
 * score music and lower the effects volume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Awake, Start and Update also run in the editor.
/// </summary>
[ExecuteInEditMode]
public class StartAnimations : MonoBehaviour 
{
	public Transform animationMain;



    /// <summary>
    /// Holds one (start, end) pair per usable trajectory, in name order; index walks through them.
    /// </summary>
    private List<KeyValuePair<Transform, Transform>> anims;

	private int index = 0;

	public Cam cam;
	
	/// <summary>
	/// Set by AnimateFinal; while it is true, Update orbits the camera around the main car.
	/// </summary>
	private bool rotateAround = false;

	public AudioSource audioEffectStart;
	public AudioSource musicStart;
	public AudioSource musicGame;
	public AudioSource musicScore;

	public BasicButton buttomSkip;

	AudioClip gameMusic;


	void Awake()
	{
		GM.Start += StartRace;
		GM.EndRace += EndRace;
		
		// Without a current circuit, musicGame keeps whatever clip it already has.
		if (GM.currentCircuit != null)
		{
			musicGame.clip = Resources.Load("Music/"+GM.currentCircuit.music,typeof(AudioClip)) as AudioClip;
		}
	}
	
	IEnumerator Start()
	{
        //If there is no transform (with his children) that represent the movement points, end
        if (animationMain == null)
        {
            End();
            yield break;
        }

		// The pairs are built and the camera is taken over one frame after Start.
		yield return 0;

		Construct();
		
        //Stop the camera
        cam.enabled = false;
		Animate();
    }

    void OnDestroy()
    {
        //Take the methods from the event, to avoid memory leak
        GM.EndStartAnimation -= StartRace;
        GM.Start -= StartRace;
        GM.EndRace -= EndRace;
    }

	void StartRace()
	{
		// Timed against GM.CountDownTime. With 3 s, game music starts fading in at 2 s, and the
		// intro music and start effect fade out at 3 s.
		iTween.AudioTo(musicStart.gameObject, iTween.Hash("volume",0, "delay",GM.CountDownTime) );
		iTween.AudioTo(musicGame.gameObject, iTween.Hash("volume",1,  "onstart","StartGameMusic","onstarttarget",gameObject, "delay",GM.CountDownTime-1f) );
		iTween.AudioTo(audioEffectStart.gameObject, iTween.Hash("volume",0, "oncomplete","StopInitAudio", "oncompletetarget",gameObject, "delay",GM.CountDownTime) );
	}
	
	void StartGameMusic()
	{
		musicGame.Play();
	}
	
	/// <summary>
	/// Disabling this component stops Update, so neither the orbit nor the skip check runs
	/// afterwards.
	/// </summary>
	void StopInitAudio()
	{
		audioEffectStart.enabled = false;
		musicStart.enabled = false;
		enabled = false;
	}

	/// <summary>
	/// Score music starts silent and fades in while game music fades out. The effects volume is
	/// saved, then driven to 0 over 1 s through SoundEffectEndAnim.
	/// </summary>
	void EndRace()
	{
		iTween.AudioTo(musicGame.gameObject, iTween.Hash("volume",0) );

		musicScore.volume = 0;
		musicScore.Play();
		iTween.AudioTo(musicScore.gameObject, iTween.Hash("volume",1) );

		SoundEffectsStatic.SaveVolume();
        iTween.ValueTo(gameObject, iTween.Hash("from", SoundEffectsStatic.Volume, "to", 0, "time", 1, "onupdatetarget", gameObject, "onupdate", "SoundEffectEndAnim"));
	}

	void SoundEffectEndAnim(float newVolume)
	{
		SoundEffectsStatic.Volume = newVolume;
	}



	/// <summary>
	/// Trajectory children without both PosStart and PosEnd are skipped, and if a name repeats the
	/// last match wins. The ordinal sort puts "A10" before "A2".
	/// </summary>
	void Construct()
	{
		if (animationMain == null)
			return;

        //Get the list with points of each trajectory
        List<Transform> framesPoints = new List<Transform>(animationMain.childCount);
        foreach (Transform t in animationMain)
        {
            framesPoints.Add(t);
        }

        //Order the trajectories
        framesPoints.Sort(delegate(Transform x, Transform y)
        {
            return string.CompareOrdinal(x.name, y.name);
        });
        anims = new List<KeyValuePair<Transform, Transform>>(framesPoints.Count);

        

        //Work on trajectories
        foreach (Transform t in framesPoints)
        {
            Transform start = null;
            Transform end = null;

			foreach(Transform point in t)
			{
				switch(point.name)
				{
		            case "PosStart":
		                start = point;
		                break;

		            case "PosEnd":
		                end = point;
		                break;
		        }
            }
            
            if (start != null && end != null)
            {
                anims.Add(new KeyValuePair<Transform, Transform>(start, end));
            }
        }
    }

    void Animate()
    {
        if (animationMain == null)
            return;

        //Move the cam to the start
        KeyValuePair<Transform, Transform> pair = anims[index];
		cam.transform.position = pair.Key.position;
		cam.transform.rotation = pair.Key.rotation;
        
        //Animate
		iTween.Stop(cam.gameObject);
		iTween.MoveTo(cam.gameObject,    iTween.Hash("position",    pair.Value.position,     "time", 3,  "delay",0.5f,   "easetype",iTween.EaseType.easeInOutQuad,    "oncomplete","EndAnim", "oncompletetarget",gameObject) );
        iTween.RotateTo(cam.gameObject,  iTween.Hash("rotation",  pair.Value.eulerAngles,  "time", 2.9f,  "delay",0.5f,   "easetype",iTween.EaseType.easeInOutQuad) );
    }

    void EndAnim()
    {
        index++;
        if (index < anims.Count)
        {
            Animate();
        }
        else
        {
			// After the last pair, the camera sits 0.75 units ahead of and 0.5 above the main car
			// and looks 0.25 above it.
			cam.transform.position = GM.mainCar.transform.position + GM.mainCar.transform.forward * 0.75f + Vector3.up * 0.5f;
            // Turns only one frame's worth of the orbit, 60 degrees per second times deltaTime.
            cam.transform.RotateAround(GM.mainCar.transform.position, Vector3.up, 60 * Time.deltaTime);
            cam.transform.LookAt(GM.mainCar.transform.position + Vector3.up * 0.25f, Vector3.up);
            StartCoroutine(AnimateFinal());
        }
    }

    /// <summary>
    /// Waits 0.25 s, then orbits at 75 degrees per second for 2.75 s, about 206 degrees, before
    /// End.
    /// </summary>
    IEnumerator AnimateFinal()
    {
        yield return new WaitForSeconds(0.9f - 0.65f);
        rotateAround = true;
        yield return new WaitForSeconds(3f - 0.25f);
        End();
    }

    void Update()
    {
        if (rotateAround)
        {
			cam.transform.RotateAround(GM.mainCar.transform.position, Vector3.up, 75 * Time.deltaTime);
            cam.transform.LookAt(GM.mainCar.transform.position +  Vector3.up * 0.25f, Vector3.up);
        }

        if (buttomSkip.click)
        {
            // Stops a pending AnimateFinal along with the camera tweens, so End isn't reached
            // twice by that path.
            StopAllCoroutines();
			iTween.Stop(cam.gameObject);
            End();
        }
    }

	void End()
	{		
		buttomSkip.gameObject.SetActive(false);

		// The null check is needed because invoking a delegate with no subscribers throws.
		if (GM.EndStartAnimation != null)
			GM.EndStartAnimation(); //Invoke the event

        cam.enabled = true;
	}
}
