using System;
using UnityEngine;

public class PuckUndoBehaviour : MimelixMonoBehaviour
{
    public SpriteRenderer MySprite;
    public bool IsPhantom;
    public int Score;
    public bool IsHaveEquals;
    public Vector3 ParentMoveTo;
    public Vector3 ParentMoveFrom;

    bool moveBack;
    bool MoveToEdge;
    Vector3 EdgePosition;

    float SpeedAfterBorder = 22;
    float SpeedBeforeBoard = 28;

    public Action OnFinish;

    public void Init(Sprite sprite, Vector3 moveFrom, bool phantomState, int score)
    {
        // Fires any pending OnFinish, so re-initialising a piece mid-move still completes the
        // earlier callback. StopMoveBack clears OnFinish, so a finished move's callback does not
        // run again.
        StopMoveBack();

        IsHaveEquals = false;
        IsPhantom = phantomState;
        Score = score;
        MySprite.sprite = sprite;

        if (phantomState)
        {
            MySprite.color = new Color(1, 1, 1, 0.3f);
        }
        else
        {
            MySprite.color = new Color(1, 1, 1, 1);
        }
        ParentMoveFrom = moveFrom;
        SetStartPosition(ParentMoveFrom);
    }

    public void PlayDestroyanimation()
    {
        // Only deactivates the GameObject; no animation is played here.
        gameObject.SetActive(false);
    }

    public void SetMoveTo(Vector3 moveTo)
    {
        ParentMoveTo = moveTo;
    }

    public void StartMoveBack(Action onFinish)
    {
        moveBack = true;
        OnFinish = onFinish;
        // The detour is decided once, from the current position and ParentMoveTo, so SetMoveTo
        // must be called before this.
        CheckingForEdge();
    }

    public void StopMoveBack()
    {
        moveBack = false;
        if (OnFinish != null)
        {
            Action onFinish = OnFinish;
            OnFinish = null;
            onFinish();
        }
    }

    void StopMoveToEdge()
    {
        MoveToEdge = false;
        EdgePosition = new Vector3();
    }

    void FixedUpdate()
    {
        if (moveBack)
        {
            MovingBackBehaviour();
        }
    }

    void CheckingForEdge()
    {
        // A detour happens when position minus target in x is above 6 and the two lie on opposite
        // sides of x = 3. For example, x 7 with target 0 gives 7 > 6, 7 > 3 and 0 < 3, so the
        // piece heads to a random Y-border point first.
        if (SelfTransform.position.x - ParentMoveTo.x > 6 &&
            (SelfTransform.position.x < 3 && ParentMoveTo.x > 3 || SelfTransform.position.x > 3 && ParentMoveTo.x < 3))
        {
            MoveToEdge = true;
            EdgePosition = UndoTimeMovingController.Instance.GetRandomYBorderCollision();
        }
        else if (SelfTransform.position.y - ParentMoveTo.y > 6)
        {
            // A y gap above 6 with both points on the same side of y = 3 gives no detour, and the
            // piece moves straight to ParentMoveTo.
            if (SelfTransform.position.y < 3 && ParentMoveTo.y > 3 || SelfTransform.position.y > 3 && ParentMoveTo.y < 3)
            {
                MoveToEdge = true;
                EdgePosition = UndoTimeMovingController.Instance.GetRandomXBorderCollision();
            }
        }
    }

    void MovingBackBehaviour()
    {
        if (MoveToEdge)
        {
            // The edge phase uses rate 18. Once the piece is within 0.01 of the edge point, the
            // flag clears and the next FixedUpdate heads for ParentMoveTo.
            Lib.LerpEvenly(SelfTransform, EdgePosition, 18);

            if ((SelfTransform.position - EdgePosition).magnitude < 0.01f)
            {
                StopMoveToEdge();
            }
        }
        else
        {
            Lib.LerpEvenly(SelfTransform, ParentMoveTo, 28);
            if ((SelfTransform.position - ParentMoveTo).magnitude < 0.01f)
            {
                // Arrival within 0.01 ends the movement and fires OnFinish once.
                StopMoveBack();
            }
        }
    }

    void SetStartPosition(Vector3 pos)
    {
        SelfTransform.position = pos;
    }
}
