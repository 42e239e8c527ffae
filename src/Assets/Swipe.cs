/*
 * Lays its children along a line and slides them by SwipeControl's smoothed value, so the child at
 * the current index sits at its starting local position. Awake collects the children and finds the
 * start index of the last tournament. Start sizes the swipe range from the child count. Depending
 * on its flags, Update moves the children each frame, turns the current one toward the camera,
 * tells the parent when the current tournament changes, enlarges the current child and toggles the
 * arrows. Child a is paired with tournaments[a], so both lists must be in the same order.
 */
using UnityEngine;

[RequireComponent (typeof (SwipeControl), typeof(TournamentMode))]

public class Swipe : MonoBehaviour
{
	/// <summary>
	/// Objects that will be manageds
	/// </summary>
	[HideInInspector]
	public Transform[] objs;
	private Vector3[] positions;
	private int smoothComparator;
	
	[HideInInspector]
	public SwipeControl swipeCtrl;
	
	private float swipeSmoothFactor = 1f;
	private float swipeSmoothObjects = 1f;
	
	public Vector3 direction = Vector3.zero;
	
	// Only if it scale the objects
	private Vector3[] ItemPositions;

	private Vector3 CurrentScale;

	private Vector3[] AllMyLooks;
	private Vector3[] NewMyLooks;

	public bool ScaleItem;
	public bool playSound;
	public bool ArrowsEnabled;
	public bool ColliderDetection;

	public GameObject ArrowLeft;
	public GameObject ArrowRight;

	public Camera cam;
	TournamentMode tournament;
	TournamentMode.TournamentDesc lastTournamentSelected;

	private void Awake()
	{
		tournament = GetComponent<TournamentMode> ();

		swipeCtrl = GetComponent<SwipeControl>();

		var allChildrens = new System.Collections.Generic.List<Transform>(transform.childCount);
		
		foreach(Transform t in transform)
		 allChildrens.Add(t);
		
		objs = allChildrens.ToArray();

		lastTournamentSelected = TournamentControl.lastTournament;
		
		if(lastTournamentSelected != null)
		{
			// The name match reopens the carousel on the tournament last chosen; when no name
			// matches, startValue is left unchanged.
			for(int i = 0; i < tournament.tournaments.Length;i++)
			{
				if(lastTournamentSelected.name.Equals(tournament.tournaments[i].name))
				{
					swipeCtrl.startValue = i;
					break;
				}
			}
		}

		// Asigarcion para el mouse.
		AllMyLooks = new Vector3[objs.Length]; 
		NewMyLooks = new Vector3[objs.Length];

		// Each child's starting rotation is kept as the rotation it eases back to when it is not
		// the current one.
		for (int i = 0; i<AllMyLooks.Length; i++) {
			AllMyLooks[i] = objs[i].eulerAngles;
			NewMyLooks[i] = objs[i].eulerAngles;
		}
	}
	
	// Use this for initialization
	private void Start()
	{
		swipeCtrl.maxValue = objs.Length - 1;
		smoothComparator = (int)swipeCtrl.smoothValue;

		// The division runs before the doubling: a width of 1024 and a direction length of 4 give
		// 512.
		swipeCtrl.partWidth = ((swipeCtrl.horizontal)? Screen.width: Screen.height) / direction.magnitude*2;
		swipeCtrl.Setup();
		swipeCtrl.resetSmoothValue();

		// With five children, maxValue is 4, the factor is 0.125 and the per-object step is 0.625.
		// At smoothValue 2, child 2 has no offset and child 0 sits 1.25 direction lengths back.
		swipeSmoothFactor = 0.5f / swipeCtrl.maxValue;
		swipeSmoothObjects = swipeSmoothFactor * objs.Length;

		positions = new Vector3[objs.Length];

		for(int i = 0; i < objs.Length; i++)
		positions[i] = objs[i].localPosition;
		
		if (ScaleItem)
		{
		CurrentScale = objs[0].localScale;

		ItemPositions = new Vector3[objs.Length];

		for(int i = 0; i < objs.Length; i++)
			ItemPositions[i] = objs[i].position;
		}
		
		// Calling Update here places the children before the first frame is drawn.
		Update();
	}

	private void OnEnable()
	{
		swipeCtrl.resetSmoothValue();
	}
	
	private void Update()
	{
		int objsLength = objs.Length;
		float swipe = swipeCtrl.smoothValue * swipeSmoothFactor * objsLength;
		
		for(int a = 0; a < objsLength; a++)
		{
			objs[a].localPosition = positions[a] + (a*swipeSmoothObjects - swipe) * direction;

			if(playSound)
			{
				int smoothValue = (int)swipeCtrl.smoothValue;
				if(smoothComparator != smoothValue)
				{
					smoothComparator = smoothValue;
				}
			}
			
			if (ColliderDetection)
			{
				// Correccion de movimiento de rotación.
				objs[a].eulerAngles = Vector3.Lerp (objs[a].eulerAngles, NewMyLooks[a], Time.deltaTime * 4);

				// The assignment inside the call updates lastTournamentSelected, so the parent
				// gets one message per change. RequireReceiver makes Unity report an error if
				// nothing there handles newTournament.
				if (objs [a] == objs [swipeCtrl.currentValue] && lastTournamentSelected != tournament.tournaments[a]) {
					transform.parent.SendMessage("newTournament",lastTournamentSelected = tournament.tournaments[a] ,SendMessageOptions.RequireReceiver);
				}
				if (objs [a] == objs [swipeCtrl.currentValue]) {
					NewMyLooks[a] = cam.transform.eulerAngles;
				} else {
					NewMyLooks[a] = AllMyLooks[a];
				}
			}
			
			// The current child is scaled to 1.15 times the first child's scale, drawn opaque and
			// given an active collider. The other children are faded to 75% alpha and cannot be
			// hit.
			if (ScaleItem)
			{
				if(objs[a] == objs[swipeCtrl.currentValue])
				{	
					objs[a].localScale = CurrentScale*1.15f;
					objs[a].renderer.material.color = new Color(1,1,1,1);

						objs[a].collider.enabled = true;
				}
				else
				{
					objs[a].localScale = CurrentScale;
					objs[a].renderer.material.color = new Color(1,1,1,0.75f);
					objs[a].collider.enabled = false;
				}
			}
			else
			if (ArrowsEnabled)
			{
				// This branch runs only when ScaleItem is off. The left arrow hides on the first
				// entry and the right arrow on the last.
				if (objs[swipeCtrl.currentValue] == objs[0])
				{
					ArrowLeft.renderer.enabled = false;
				}else{
					ArrowLeft.renderer.enabled = true;
				}
				if (objs[swipeCtrl.currentValue] == objs[objs.Length - 1])
				{
					ArrowRight.renderer.enabled = false;
				}else{
					ArrowRight.renderer.enabled = true;
				}
				
			}
		}
	}
}
