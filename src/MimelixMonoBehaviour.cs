/*
 * Base component that caches the object's own Transform, physics, rendering and animation
 * components behind Self properties. Every getter except SelfTransform checks its field, calls
 * GetComponent when the field is empty, and when nothing is found logs an XLog error and returns
 * null. A miss is not cached, so later reads search and log again. Every setter leaves the field
 * holding the assigned value, so later reads return it rather than looking the component up.
 */
using UnityEngine;
using Alvonor.Core;

public class MimelixMonoBehaviour : MonoBehaviour
{
    protected const int ZERO = 0;

    /// <summary>
    /// Fields start null. Unity's overloaded == also reports a destroyed component as null, so a
    /// destroyed cached component is looked up afresh on the next read.
    /// </summary>
    private Transform mTransform;
    private Rigidbody mRigidbody;
    private Rigidbody2D mRigidbody2D;
    private Animator mAnimator;
    private Animation mAnimation;
    private Collider mCollider;
    private Collider2D mCollider2D;
    private SpriteRenderer mSpriteRenderer;
    private ParticleSystem mParticleSystem;
    
    public Rigidbody SelfRigidbody
    {
        get
        {
            if (mRigidbody == null)
            {
                mRigidbody = GetComponent<Rigidbody>();
                // Nothing is cached on a miss, so every read on an object without a Rigidbody
                // repeats GetComponent and logs the error again.
                if (mRigidbody == null)
                {
                    XLog.OutError("There is no Rigidbody on this gameObgect : " + gameObject.name);
                    return null;
                }
                else
                    return mRigidbody;
            }
            else
                return mRigidbody;
        }
        // Every path ends with the field set to value, so assigning null clears the cache and the
        // next get looks the component up again.
        set
        {
            if (mRigidbody == null)
            {
                mRigidbody = GetComponent<Rigidbody>();
                if (mRigidbody == null)
                {
                    // When the object has no Rigidbody, one is added before the field takes value;
                    // even assigning null leaves the object with a real Rigidbody that the next
                    // get will find.
                    mRigidbody = gameObject.AddComponent<Rigidbody>();
                    mRigidbody = value;
                }
                else
                    mRigidbody = value;
            }
            else
                mRigidbody = value;
        }
    }

    /// <summary>
    /// Same lookup, logging and caching rules as SelfRigidbody, for the 2D body.
    /// </summary>
    public Rigidbody2D SelfRigidbody2D
    {
        get
        {
            if (mRigidbody2D == null)
            {
                mRigidbody2D = GetComponent<Rigidbody2D>();
                if (mRigidbody2D == null)
                {
                    XLog.OutError("There is no Rigidbody2D on this gameObgect : " + gameObject.name);
                    return null;
                }
                else
                    return mRigidbody2D;
            }
            else
                return mRigidbody2D;
        }
        set
        {
            if (mRigidbody2D == null)
            {
                mRigidbody2D = GetComponent<Rigidbody2D>();
                if (mRigidbody2D == null)
                {
                    mRigidbody2D = gameObject.AddComponent<Rigidbody2D>();
                    mRigidbody2D = value;
                }
                else
                    mRigidbody2D = value;
            }
            else
                mRigidbody2D = value;
        }
    }

    /// <summary>
    /// Finds whichever Collider subtype is on the object, as GetComponent matches derived types;
    /// when the object has several, any one of them may be returned.
    /// </summary>
    public Collider SelfCollider
    {
        get
        {
            if (mCollider == null)
            {
                mCollider = GetComponent<Collider>();
                if (mCollider == null)
                {
                    XLog.OutError("There is no Collider on this gameObgect : " + gameObject.name);
                    return null;
                }
                else
                    return mCollider;
            }
            else
                return mCollider;
        }
        set
        {
            if (mCollider == null)
            {
                mCollider = GetComponent<Collider>();
                if (mCollider == null)
                {
                    mCollider = gameObject.AddComponent<Collider>();
                    mCollider = value;
                }
                else
                    mCollider = value;
            }
            else
                mCollider = value;
        }
    }

    /// <summary>
    /// Like SelfCollider, this returns whichever 2D collider subtype GetComponent finds first.
    /// </summary>
    public Collider2D SelfCollider2D
    {
        get
        {
            if (mCollider2D == null)
            {
                mCollider2D = GetComponent<Collider2D>();
                if (mCollider2D == null)
                {
                    XLog.OutError("There is no Collider2D on this gameObgect : " + gameObject.name);
                    return null;
                }
                else
                    return mCollider2D;
            }
            else
                return mCollider2D;
        }
        set
        {
            if (mCollider2D == null)
            {
                mCollider2D = GetComponent<Collider2D>();
                if (mCollider2D == null)
                {
                    mCollider2D = gameObject.AddComponent<Collider2D>();
                    mCollider2D = value;
                }
                else
                    mCollider2D = value;
            }
            else
                mCollider2D = value;
        }
    }

    /// <summary>
    /// Same pattern as the other getters: a cached hit costs nothing, while a missing
    /// SpriteRenderer logs on every read.
    /// </summary>
    public SpriteRenderer SelfSpriteRenderer
    {
        get
        {
            if (mSpriteRenderer == null)
            {
                mSpriteRenderer = GetComponent<SpriteRenderer>();
                if (mSpriteRenderer == null)
                {
                    XLog.OutError("There is no SpriteRenderer on this gameObgect : " + gameObject.name);
                    return null;
                }
                else
                    return mSpriteRenderer;
            }
            else
                return mSpriteRenderer;
        }
        set
        {
            if (mSpriteRenderer == null)
            {
                mSpriteRenderer = GetComponent<SpriteRenderer>();
                if (mSpriteRenderer == null)
                {
                    mSpriteRenderer = gameObject.AddComponent<SpriteRenderer>();
                    mSpriteRenderer = value;
                }
                else
                    mSpriteRenderer = value;
            }
            else
                mSpriteRenderer = value;
        }
    }

    /// <summary>
    /// Same pattern for the object's own ParticleSystem; systems on child objects are not searched.
    /// </summary>
    public ParticleSystem SelfParticleSystem
    {
        get
        {
            if (mParticleSystem == null)
            {
                mParticleSystem = GetComponent<ParticleSystem>();
                if (mParticleSystem == null)
                {
                    XLog.OutError("There is no ParticleSystem on this gameObgect : " + gameObject.name);
                    return null;
                }
                else
                    return mParticleSystem;
            }
            else
                return mParticleSystem;
        }
        set
        {
            if (mParticleSystem == null)
            {
                mParticleSystem = GetComponent<ParticleSystem>();
                if (mParticleSystem == null)
                {
                    mParticleSystem = gameObject.AddComponent<ParticleSystem>();
                    mParticleSystem = value;
                }
                else
                    mParticleSystem = value;
            }
            else
                mParticleSystem = value;
        }
    }

    /// <summary>
    /// The getter falls back to the object's own transform whenever the field is null, so it never
    /// returns null. The setter can point it at another object's Transform, and assigning null
    /// brings back the object's own transform on the next read.
    /// </summary>
    public Transform SelfTransform
    {
        get
        {
            if (mTransform == null)
            {
                mTransform = transform;
            }
            return mTransform;
        }

        set
        {
            if (mTransform == null)
            {
                mTransform = transform;
            }
            mTransform = value;
        }
    }

    /// <summary>
    /// Animator and the older Animation component are cached separately, so an object may answer
    /// one and log an error for the other.
    /// </summary>
    public Animator SelfAnimator
    {
        get
        {
            if (mAnimator == null)
            {
                mAnimator = GetComponent<Animator>();
                if (mAnimator == null)
                {
                    XLog.OutError("There is no Animator on this gameObject : " + gameObject.name);
                    return null;
                }
                else
                    return mAnimator;
            }
            else
                return mAnimator;
        }
        set
        {
            if (mAnimator == null)
            {
                mAnimator = GetComponent<Animator>();
                if (mAnimator == null)
                {
                    mAnimator = gameObject.AddComponent<Animator>();
                    mAnimator = value;
                }
                else
                    mAnimator = value;
            }
            else
                mAnimator = value;
        }
    }

    public Animation SelfAnimation
    {
        get
        {
            if (mAnimation == null)
            {
                mAnimation = GetComponent<Animation>();
                if (mAnimation == null)
                {
                    XLog.OutError("There is no Animation on this gameObject : " + gameObject.name);
                    return null;
                }
                else
                    return mAnimation;
            }
            else
                return mAnimation;
        }
        set
        {
            if (mAnimation == null)
            {
                mAnimation = GetComponent<Animation>();
                if (mAnimation == null)
                {
                    mAnimation = gameObject.AddComponent<Animation>();
                    mAnimation = value;
                }
                else
                    mAnimation = value;
            }
            else
                mAnimation = value;
        }
    }
}
