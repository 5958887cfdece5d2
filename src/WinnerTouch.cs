/*
 * A touch-down calls NextLevel on the playground's current instance.
 */
using UnityEngine;

public class WinnerTouch : InputBase
{
	public override bool OnTouchDown( Vector2 point )
	{
		PlaygroundController.Instance.NextLevel();
		return true;
	}
}
