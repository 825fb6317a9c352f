using UnityEngine;

/// <summary>
/// A shuffle placeholder: it flies from a puck's old place to the shuffle point, then on to the
/// new puck, which it shows and wakes (ShuffleResetPhantom) on landing before it is destroyed.
/// </summary>
public class PuxDummy : MimelixMonoBehaviour
{
    public SpriteRenderer MySprite;
    public PositionDummy IsReady;
    public float Speed = 30f;

    private Transform mTo;
    private PuckGeneric mTarget;

    public void Fly(Transform from, Transform to, PuckGeneric target)
    {
        SelfTransform.position = from.position;
        mTo = to;
        mTarget = target;
        IsReady = to == target.transform ? PositionDummy.SecondPosition : PositionDummy.Left;
    }

    void Update()
    {
        if (mTo == null || Timer.Instance.Pause || IsReady == PositionDummy.FirstPosition || IsReady == PositionDummy.Ready)
        {
            return;
        }
        Vector3 to = new Vector3(mTo.position.x, mTo.position.y, SelfTransform.position.z);
        if (Vector3.Distance(SelfTransform.position, to) > Speed * Time.deltaTime)
        {
            SelfTransform.LerpEvenly(to, Speed);
            return;
        }
        SelfTransform.position = to;
        if (IsReady == PositionDummy.Left)
        {
            IsReady = PositionDummy.FirstPosition;
            return;
        }
        IsReady = PositionDummy.Ready;
        mTarget.MySprite.enabled = true;
        mTarget.ShuffleResetPhantom();
        Destroy(gameObject);
    }
}
