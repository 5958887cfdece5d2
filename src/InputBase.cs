using UnityEngine;

/// <summary>
/// Base of every touchable object. InputManager calls the handlers; each returns whether it used
/// the touch, and the defaults use none.
/// </summary>
public class InputBase : MonoBehaviour
{
	protected bool focus = false;

	public bool IsFocused()
	{
		return focus;
	}

	public virtual bool OnTouchDown( Vector2 point ) { return false; }
	public virtual bool OnTouchUp( Vector2 point ) { return false; }
	public virtual bool OnTouchMove( Vector2 point ) { return false; }
	public virtual bool OnTouchExit( Vector2 point ) { return false; }
}
