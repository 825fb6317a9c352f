using UnityEngine;

/// <summary>
/// The x-bonus piece: the first puck that runs over it has its score multiplied by XBonusCount.
/// Its Merge and Destroy animations end in Diactivate, which returns it to the pool.
/// </summary>
public class MultiplyGeneric : GenerateBase
{
    /// <summary>
    /// The pool hash of this piece, handed back to GenerateMultiply when the board is rebuilt.
    /// </summary>
    public string Hash;
    public int XBonusCount = 2;
    public PuckState State;

    public override void SetInitState()
    {
        State = PuckState.Init;
        SelfCollider2D.isTrigger = true;
        SelfCollider2D.enabled = true;
        SetNormalState();
    }

    public override void SetNormalState()
    {
        State = PuckState.Normal;
    }

    public void SetMergeState()
    {
        State = PuckState.Absorption;
        Animator.SetTrigger("Merge");
    }

    public void SetDestroyingState()
    {
        // A bonus already taken or already leaving ignores the timed destroy.
        if (State != PuckState.Normal)
        {
            return;
        }
        State = PuckState.Destroing;
        Animator.SetTrigger("Destroy");
    }

    public void Diactivate()
    {
        SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (State != PuckState.Normal)
        {
            return;
        }
        PuckGeneric puck = other.gameObject.GetComponent<PuckGeneric>();
        if (puck == null || puck.IsPhantomState || puck.State == PuckState.Destroing || puck.State == PuckState.FinalMerge)
        {
            return;
        }
        // XBonusCollision puts this piece in its merge state, so the bonus is taken once.
        puck.XBonusCollision(this);
    }
}
