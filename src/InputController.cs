/*
 * Each frame it polls the first touch or the left mouse button and turns it into press states: a
 * one-frame Down, a repeating Stay and a one-frame Up. It skips this while the timer is paused or
 * IsWork is false. It stores the cursor's screen position and every 2D collider under it in static
 * fields, then raises the one event that matches the current state. Both static fields are
 * refreshed before the events fire, so handlers read this frame's values.
 */
using UnityEngine;

public class InputController : MimelixMonoBehaviour {

    public delegate void DownEventHandler();
    public delegate void EnterEventHandler();
    public delegate void UpEventHandler();

    public static InputController Instance;
    public static GameObject[] ActiveObjects;
    public static Vector3 CursorPosition;
    private PressStates mPressState = PressStates.Up;
    /// <summary>
    /// Set true in Awake; while false, Update returns early, so the press state, CursorPosition and
    /// ActiveObjects all keep their last values.
    /// </summary>
    public static bool IsWork;

    public event DownEventHandler OnTouchDown;
    public event EnterEventHandler OnTouchStay;
    public event UpEventHandler OnTouchUp;

    void Awake()
    {
        Instance = this;
        IsWork = true;
    }

    public void Init()
    {
    }

    public void Update()
    {

        // Pausing freezes mPressState too, so a press held when the pause starts resumes in the
        // state it had, and a release during the pause shows up as Up on the first unpaused frame.
        if (Timer.Instance.Pause || !IsWork)
            return;

        GetPressedPosition();
        GetPressedState();
        ActiveObjects = GetPressedObjects(MainCameraController.Instance.GameplayCamera);

        TriggerEvents();
    }

    private bool IsPressed()
    {
        if (Input.touchCount > 0)
            return true;
        if (Input.GetMouseButton(0))
            return true;
        return false;
    }

    private void GetPressedPosition()
    {
        // Touch wins over the mouse; with neither pressed, CursorPosition is left as it was, so
        // the Up frame and its raycast use the point where the press ended.
        if (Input.touchCount > 0)
            CursorPosition = Input.touches[0].position;
        else if (Input.GetMouseButton(0))
            CursorPosition = Input.mousePosition;
    }

    /// <summary>
    /// Press cycle: UnPressed, Down, Stay, Up, UnPressed. Down and Up each last one frame. A tap
    /// released after a single frame goes Down, then Up; a press on the frame after a release
    /// goes from Up straight to Down.
    /// </summary>
    private void GetPressedState()
    {
        var isPressed = IsPressed();
        if (isPressed && (mPressState == PressStates.UnPressed || mPressState == PressStates.Up))
        {
            mPressState = PressStates.Down;
            return;
        }
        if (isPressed && mPressState == PressStates.Down)
        {
            mPressState = PressStates.Stay;
            return;
        }
        if (!isPressed && mPressState == PressStates.Stay)
        {
            mPressState = PressStates.Up;
            return;
        }
        if (!isPressed && mPressState == PressStates.Up)
        {
            mPressState = PressStates.UnPressed;

            return;
        }
        if (!isPressed && mPressState == PressStates.Down)
        {
            mPressState = PressStates.Up;

            return;
        }
    }

    private GameObject[] GetPressedObjects(Camera camera)
    {
        // A raycast with a zero direction returns every 2D collider overlapping that world point,
        // or an empty array when there is none.
        var mousePosition = (Vector2)camera.ScreenToWorldPoint(CursorPosition);
        var hits = Physics2D.RaycastAll(mousePosition, Vector2.zero);
        var objects = new GameObject[hits.Length];
        for (var i = 0; i < hits.Length; i++)
        {
            objects[i] = hits[i].collider.transform.gameObject;
        }
        return objects;
    }

    private void TriggerEvents()
    {
        // At most one event fires per frame, and UnPressed fires none.
        if (mPressState == PressStates.Down)
        {
            if (OnTouchDown != null)
            {
                OnTouchDown();

            }
        }
        else if (mPressState == PressStates.Stay)
        {
            if (OnTouchStay != null)
            {
                OnTouchStay();

            }
        }
        else if (mPressState == PressStates.Up)
        {
            if (OnTouchUp != null)
            {
                OnTouchUp();

            }
        }
    }
}
