/*
 * Keeps ThatState in step with the menu. SetUp hooks four handlers onto the events on IM, each
 * setting Customize, TournamentList or Tournament, and OnDestroy unhooks them.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour 
{
	public enum CameraState
	{
		Customize,
		TournamentList,
		Tournament
	}
	
	[HideInInspector]
	public CameraState ThatState;
	/// <summary>
	/// call this function after load the intro
	/// </summary>
	public void SetUp ()
	{
		// Each call adds another set of handlers, so calling SetUp twice makes every handler run
		// twice per event; OnDestroy removes one set.
		IM.ShowMainMenu		+=UnactiveTournamentMode;
		IM.ShowCustomize	+=UnactiveTournamentModeS;
		IM.ShowTournament	+=ActiveTournamentModeTorneo;
		IM.ShowTournamentList+= ActiveTournamentMode;
	}
	
	void OnDestroy ()
	{
		IM.ShowMainMenu		-=UnactiveTournamentMode;
		IM.ShowCustomize	-=UnactiveTournamentModeS;
		IM.ShowTournament	-=ActiveTournamentModeTorneo;
		IM.ShowTournamentList-= ActiveTournamentMode;
	}
	
	void ActiveTournamentMode()
	{
		ThatState = CameraState.TournamentList;
	}
	
	/// <summary>
	/// Discards the state argument so the customize event reuses the main-menu handler.
	/// </summary>
	public void UnactiveTournamentModeS(OptionsController.CustomState state)
	{
		UnactiveTournamentMode();
	}
	
	public void UnactiveTournamentMode()
	{
		ThatState = CameraState.Customize;
	}
	
	void ActiveTournamentModeTorneo (TournamentMode.TournamentDesc obj)
	{
		ThatState = CameraState.Tournament;
	}
}
