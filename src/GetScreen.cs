using UnityEngine;

/// <summary>
/// The world x of the screen's left and right edges, seen through the main camera.
/// </summary>
public static class GetScreen
{
	public static float left 	{ get { return Camera.main.ScreenToWorldPoint( Vector3.zero ).x; } }
	public static float right 	{ get { return Camera.main.ScreenToWorldPoint( new Vector3( Screen.width, 0, 0 ) ).x; } }
}
