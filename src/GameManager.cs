using UnityEngine;

/// <summary>
/// Starts the managers and drives the layouts: one controller for each scene, whose self is the
/// layout's root object. Only the current layout is shown and processed.
/// </summary>
public class GameManager : MonoBehaviour
{
	#region SINGLETON PATTERN
	public static GameManager Instance;

	void Awake()
	{
		Instance = this;
		// In Awake, so the settings are read before any button's Start draws them.
		AudioController.Init();
	}
	#endregion

	public enum Scenes
	{
		Splash,
		Menu,
		Settings,
		Playground
	}

	/// <summary>
	/// In the order of Scenes.
	/// </summary>
	public BaseController[] controllers;
	public bool peppa_time = false;

	Scenes current_scene = Scenes.Splash;

	void Start()
	{
		InputManager.Instance.Init();
		ManagerGoogle.Instance.Init();
		LayoutTransition( Scenes.Splash );
	}

	void Update()
	{
		InputManager.Instance.Process();
		controllers[(int)current_scene].Process();
	}

	public void LayoutTransition( Scenes scene )
	{
		// The menu after a game asks for a rating.
		if ( current_scene == Scenes.Playground && scene == Scenes.Menu )
			RateMeDialog.Instance.AskRate();
		// Leaving a paused game leaves it running again.
		Time.timeScale = 1;
		
		controllers[(int)current_scene].Release();
		controllers[(int)current_scene].self.SetActive( false );
		current_scene = scene;
		controllers[(int)current_scene].self.SetActive( true );
		controllers[(int)current_scene].Init();
	}

	public bool IsPeppaTime()
	{
		return peppa_time;
	}
}
