/*
 * Turns the first screen touch of each frame into calls on InputBase components. Process converts
 * the touch to world space and sends its phase to every focused object. It then raycasts at the
 * touch point and sends the phase to the InputBase it hits, but only if that object is not
 * focused. It also keeps the touch's world position and its change since the last frame. Init must
 * run before Process or any focus method, because it creates the focus list.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputManager : MonoBehaviour {

    #region SINGLETON PATTERN
    public static InputManager Instance;

    void Awake(){
        Instance = this;
    }
    #endregion

    public LayerMask touchInputMask;

    /// <summary>
    /// Objects that get touch phases even when the finger is not over them. The same object can be
    /// added more than once, and each RemoveFocus call removes one entry.
    /// </summary>
    List<InputBase> focused;

    Vector2 touchPosition;
    Vector2 prevTouchPosition;
    Vector2 deltaPosition;

    bool lockTouchListener = false;

    public void Init(){
        focused = new List<InputBase>();
        lockTouchListener = false;
        touchPosition = new Vector2();
        prevTouchPosition = new Vector2();
        deltaPosition = new Vector2();
    }

    public void Release(){
        focused.Clear();
        lockTouchListener = false;
    }

    public void LockListener(bool _lock){
        lockTouchListener = _lock;
    }

    public bool IsListenerLocked(){
        return lockTouchListener;
    }

    public Vector2 GetTouchPosition(){
        return touchPosition;
    }

    public Vector2 GetDeltaPosition(){
        return deltaPosition;
    }

    public bool HasFocusedObjects(){
        return (focused.Count > 0);
    }

    public void SetFocus(InputBase _focus){
        focused.Add(_focus);
    }

    public void RemoveFocus(InputBase _focus){
        focused.Remove(_focus);
    }

    public void ClearFocus(){
        focused.Clear();
    }

    void CheckTouch(TouchPhase phase, Vector3 position){
        Vector3 touchPoint = Camera.main.ScreenToWorldPoint(position);
        // With a zero direction, the raycast only finds colliders at the point itself, limited to
        // the touchInputMask layers.
        RaycastHit2D hit = Physics2D.Raycast(touchPoint, Vector2.zero, 20, touchInputMask);

        if(hit.collider != null){
            GameObject touch = hit.transform.gameObject;
            InputBase inputTouch = touch.GetComponent<InputBase>();

            if(inputTouch){
                Touch(inputTouch, phase, hit.point);
            }
        }
    }

    bool Touch(InputBase input, TouchPhase phase, Vector2 point, bool focus = false){
        bool consumed = false;

        // The focus argument must match the object's own focus state. So the raycast path reaches
        // only unfocused objects, and FocusedItems reaches only focused ones.
        if(input != null && input.IsFocused() == focus){
            if(phase == TouchPhase.Began) consumed = input.OnTouchDown(point);
            if(phase == TouchPhase.Ended) consumed = input.OnTouchUp(point);
            if(phase == TouchPhase.Moved || phase == TouchPhase.Stationary) consumed = input.OnTouchMove(point);
            if(phase == TouchPhase.Canceled) consumed = input.OnTouchExit(point);
        }

        return consumed;
    }

    void FocusedItems(){
        TouchPhase phase = TouchPhase.Began;
        Vector3 position = new Vector3();

        if(Input.touchCount > 0){
            Touch t = Input.GetTouch(0);

            phase = t.phase;
            position = t.position;
        }

        Vector3 touchPoint = Camera.main.ScreenToWorldPoint(position);

        // With no touch, phase stays Began and nothing is sent. The loop runs backwards so a
        // handler can remove itself from the list without the next entry being skipped.
        if(phase != TouchPhase.Began){
            for(int i = focused.Count - 1; i >= 0; i--){
                InputBase input = focused[i];
                Touch(input, phase, touchPoint, true);
            }
        }
    }

    public void Process(){
        prevTouchPosition = touchPosition;

        if(lockTouchListener) return;

        FocusedItems();

        if(Input.touchCount > 0){
            Touch t = Input.GetTouch(0);

            CheckTouch(t.phase, t.position);

            touchPosition = Camera.main.ScreenToWorldPoint(t.position);

            // On Began the previous position is reset, so the first frame of a touch gives a zero
            // delta. Otherwise, moving from (1, 1) to (1.5, 2) gives a delta of (0.5, 1).
            if(t.phase == TouchPhase.Began) prevTouchPosition = touchPosition;
        } 

        deltaPosition = touchPosition - prevTouchPosition;
    }
}
