using UnityEngine;

/// <summary>
/// A piece that the generator places on the board; GenerateExtention shows its "+score" label
/// below Position.
/// </summary>
public interface IGenerate
{
    Vector3 Position { get; }
}

/// <summary>
/// Set up once when the pool creates the object, while it is still inactive.
/// </summary>
public interface IInit
{
    void Init();
}

/// <summary>
/// A piece that can be held still while it moves.
/// </summary>
public interface IStopable
{
    bool IsStoped { get; set; }
}

/// <summary>
/// Base of the board pieces (pucks, coins, multipliers, zero pucks, rocks): the generator takes
/// one from the puck pool, places it with SetPosition and starts it with SetInitState.
/// </summary>
public abstract class GenerateBase : MimelixMonoBehaviour, IGenerate
{
    public Rigidbody2D Rigidbody
    {
        get { return SelfRigidbody2D; }
    }

    public Animator Animator
    {
        get { return SelfAnimator; }
    }

    public virtual Vector3 Position
    {
        get { return SelfTransform.position; }
    }

    public virtual void SetInitState()
    {
    }

    public virtual void SetNormalState()
    {
    }

    public virtual void SetPosition(Vector3 position)
    {
        SelfTransform.position = position;
    }

    public void SetActive(bool state)
    {
        gameObject.SetActive(state);
    }
}
