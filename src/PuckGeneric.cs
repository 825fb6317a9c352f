/*
 * A pooled game puck that the player aims by dragging and launches by releasing. A touch-down on
 * the puck starts aiming, each physics step then draws an arrow and a pull circle toward the
 * pointer, and touch-up launches the puck away from the pointer with a speed scaled by the drag
 * length. When two pucks with equal Score overlap as triggers, the faster one absorbs the other
 * and doubles its Score. Reaching MaxScore starts a final merge that spawns a crown and
 * deactivates the puck. Newly generated pucks can start as uncounted, translucent phantoms that
 * ignore collisions and become real only after a timed score check. Pucks share counters and flags
 * on the PuckController singleton, and the touch handlers are added in SetNormalState and removed
 * on launch, destruction, disable and destroy.
 */
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Implements IStopable by raising OnPuckStop when a launched puck slows down.
/// </summary>
public class PuckGeneric : GenerateBase, IStopable
{


    /// <summary>
    /// Raised through PuckStop from FixedUpdate once per launch, when the squared speed falls under
    /// 1 (speed under 1 unit per second). The sender is this puck and the event args are null.
    /// </summary>
    public event EventHandler<EventArgs> OnPuckStop;
    /// <summary>
    /// OnEnable copies this into Score each time the pooled object is reused.
    /// </summary>
    public  int          StartScore;
    public PuckState      State;
    public float         PuckVelocity;
    public SpriteRenderer   MySprite;

    public SpriteRenderer CircleSprite;
    public GameObject Shining;
    public GameObject Crown;

    /// <summary>
    /// Run once per physics step from FixedUpdate while the game is not paused. It is set to the
    /// parameterless DrawArrow while aiming, and cleared on launch, destruction, enable and loss.
    /// </summary>
    private Action    PuckBehaviour;
    public Vector2   CurrentVelocity;
    /// <summary>
    /// Doubled by each absorption and by the Multiply perk. Equal Scores make two pucks ignore each
    /// other's solid collision, so that they can overlap and merge through triggers.
    /// </summary>
    public int           Score; 

    public float Z_POS_PARTICLE = -9.9f;
    public int STEP_COUNT = 12;

    [Header("Perks")]
    [Space(3)]
    public PerkState                Perks;
    /// <summary>
    /// ChangeSprite sends the puck to the final merge when Score reaches this value.
    /// XBonusCollision caps at it unless crown merging is on.
    /// </summary>
    public int                      MaxScore = 4096;

    [Space(5)]
    public TrailController          Trail;
    /// <summary>
    /// Once true, SetVelocityState ignores every touch; nothing in this class sets it back to
    /// false.
    /// </summary>
    public bool                     PerkWasUsed;

    [HideInInspector]
    public ArrowController          ArrowLine;
    [HideInInspector]
    public SpriteRenderer           ArrowLineSprite;
    [HideInInspector]
    public PuckGeneric                SameCollisionPuck;

    /// <summary>
    /// The speed below which CheckVelocity requests the Normal state and SetAbsorptionState
    /// schedules a return to Normal.
    /// </summary>
    public float MaxVelocityToGenerateNextMove = 15f;
    /// <summary>
    /// The final multiplier applied to the clamped launch force in SetMoveState.
    /// </summary>
    public float Forse = 5;

    public bool IsCanMoving = false;

    public bool IsMoving = false;

    [HideInInspector]
    public bool IsStoped
    {
        get
        {
            return isStoped;
        }
        set
        {
            isStoped = value;
        }
    }

    /// <summary>
    /// The minimum pointer distance at release for a launch; shorter releases return to Normal. It
    /// is also the shortest arrow and circle size while aiming.
    /// </summary>
    public float DistantionNeedToHold = 0.5f;
    /// <summary>
    /// The cap on arrow length, and the drag distance at which the launch force reaches MaxForse.
    /// </summary>
    public float MaxArrowDistantion = 3.5f;

    public float CrownSpeed = 15f;
    public float TimeToMoveCrown = 3f;

    [Header("Animation Of Circle")]
    [Space(7)]
    public GameObject Circle;
    public AnimationCurve AnimationCircle;

    [Space(7)]
    [Header("Animation Of XBounus")]
    public AnimationCurve AnimationXPux;

    [Space(7)]
    [Header("Crown Merging Prototype")]
    public bool isCrownMergingAvailable = false;
    public TextMesh TextOnCrown;


    public float DurationOfBouncePerk = 3f;
    /// <summary>
    /// Set true at launch. FixedUpdate clears it when the puck slows, so OnPuckStop fires once per
    /// shot.
    /// </summary>
    public bool IsPuckMoving {get; private set;}

    /// <summary>
    /// Set by PreInitState. SetInitState makes a phantom only when this is true and the generator
    /// is not doing its first generation.
    /// </summary>
    public bool GeneratedAsPhantom = true;

    private bool mIsPhamtomState = false;

    /// <summary>
    /// The setter also repaints the sprite: true keeps the colour at alpha 0.3, and false restores
    /// opaque white, dropping any tint.
    /// </summary>
    public bool IsPhantomState
    {
        get
        {
            return mIsPhamtomState;
        }
        set
        {
            mIsPhamtomState = value;

            if (mIsPhamtomState)
            {
                SetPhantomColor();
            }
            else
            {
                ResetColor();
            }
        }
    }

    /// <summary>
    /// Looks up the component on first use and caches it in mPuxMergeController.
    /// </summary>
    public PuxMergeAnimatorController PuxMergeController
    {
        get
        {
            if (mPuxMergeController != null)
            {
                return mPuxMergeController;
            }
            mPuxMergeController = GetComponent<PuxMergeAnimatorController>();
            return mPuxMergeController;
        }
        set
        {
            mPuxMergeController = value;
        }
    }

    /// <summary>
    /// The radius within which another puck keeps a phantom from becoming real. Shake uses this
    /// radius plus 2, that is 4.3.
    /// </summary>
    private float DistToOthersPux = 2.3f;

    [HideInInspector]
    public float DragOfPux = 0.87f;

    private bool isStoped = false;

    private bool CircleIsAnimated = false;
    /// <summary>
    /// The rigidbody drag captured once in Init and restored on every OnEnable. mDrag holds a
    /// separate copy saved by the bounce perk.
    /// </summary>
    private float Drag;
    /// <summary>
    /// A scratch array, refilled from the pool root's active children each time it is used.
    /// </summary>
    private PuckGeneric[] pucks;


    private bool WasInit;

    private Vector3 InputPosition;

    private int mStep;
    private float SpeedX;
    private float SpeedY;
    private float mDrag;
    private PuxMergeAnimatorController mPuxMergeController;
    private bool IsStringing;
    /// <summary>
    /// Seconds since aiming began. It drives AnimationCircle for the first second of the pull
    /// circle.
    /// </summary>
    private float timer;

    /// <summary>
    /// Must run before SetInitState to choose whether a newly generated puck starts as a phantom.
    /// </summary>
    public void PreInitState(bool generatedAs = true)
    {
        GeneratedAsPhantom = generatedAs;
    }

    /// <summary>
    /// Prepares a generated puck. It claims generator slot 0, clears phantom mode before
    /// recomputing collision ignores, and removes the touch handlers. Removing them first keeps
    /// SetNormalState's subscription from adding a second copy when a puck is re-initialised.
    /// </summary>
    public override void SetInitState()
    {
        GamePlayObjectsGenerator.Instance.OccupiedSlot(this, 0);

        State   = PuckState.Init;
        IsPhantomState = false;


        SetIgnoreCollision();

        InputController.Instance.OnTouchStay -= DoNothing;
        InputController.Instance.OnTouchDown -= SetVelocityState;
        InputController.Instance.OnTouchUp   -= SetMoveState;

        // The phantom step comes before SetNormalState. It undoes the PucksCount increment that
        // OnEnable made, so a phantom is not counted.
        if (!GamePlayObjectsGenerator.Instance.IsFirstGenerating && GeneratedAsPhantom)
        {
            SetPhantomState();
        }

        IsStoped = false;
        IsCanMoving = true;
        SetNormalState();
    }

    /// <summary>
    /// Turns the puck into an uncounted phantom. Its collision ignores with every pooled puck are
    /// applied after 0.4 seconds. The score check may convert it back to a real puck at once.
    /// </summary>
    public void SetPhantomState()
    {
        IsPhantomState = true;

        SelfCollider2D.enabled = true;

        OtherPauseController.Instance.InvokeTimer(gameObject, Ignoring, 0.4f);

        PuckController.Instance.PucksCount--;

        CheckPhantomState();

        AnaliticsController.Instance.PhantomPuxAnalyzer.AddCountOfPhantomPuxInSession(1);
    }

    /// <summary>
    /// Makes this puck ignore solid collisions with every active pooled puck. The single-argument
    /// SetIgnoreCollision skips pairs with a disabled collider.
    /// </summary>
    private void Ignoring()
    {
        pucks = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<PuckGeneric>();
        for (var i = 0; i < pucks.Length; i++)
        {
            SetIgnoreCollision(pucks[i]);
        }
    }

    /// <summary>
    /// Collects the Scores of all non-phantom pucks and decides whether this phantom becomes real,
    /// stays phantom, or is checked again in 2 seconds.
    /// </summary>
    public void CheckPhantomState()
    {
        pucks = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<PuckGeneric>();
        int count = 0;
        for (var i = 0; i < pucks.Length; i++)
        {
            if (pucks[i].IsPhantomState == false)
            {
                count++;
            }

        }

        int[] pucksScores = new int[count];
        int j = 0;

        for (var i = 0; i < pucks.Length; i++)
        {
            if (pucks[i].IsPhantomState == false)
            {
                pucksScores[j] = pucks[i].Score;
                j++;
            }

        }

        // Sorting places equal scores next to each other, so the adjacent-pair scan below finds
        // any duplicate.
        Array.Sort<int>(pucksScores);

        // With scores {2,4,4,8}, the scan reaches i=2, x=1, finds 4==4 and returns without
        // scheduling another check.
        int x = 0;
        for (var i = 1; i < pucksScores.Length;)
        {
            if (pucksScores[i] == pucksScores[x])
            {
                return;
            }

            i++;
            x++;
        }


        // With unique scores {2,4,8} and Score 8, the phantom becomes real. With Score 16, the
        // check is repeated in 2 seconds.
        for (int i = 0; i < pucksScores.Length; i++)
        {
            if (pucksScores[i] == Score)
            {
                ResetPhantomState();
                return;
            }
        }

        PucksPauseController.Instance.InvokeTimer(gameObject, CheckPhantomState, 2);
    }

    /// <summary>
    /// Returns the puck to a real, Normal puck like SetInitState, but never as a phantom and
    /// without changing PucksCount. The second SetNormalState follows forcing State to Init, so
    /// Normal is reached even if the first call's state guard returned early.
    /// </summary>
    public void ShuffleResetPhantom()
    {
        GamePlayObjectsGenerator.Instance.OccupiedSlot(this, 0);

        IsPhantomState = false;
        InputController.Instance.OnTouchStay -= DoNothing;
        InputController.Instance.OnTouchDown -= SetVelocityState;
        InputController.Instance.OnTouchUp -= SetMoveState;
        IsStoped = false;
        IsCanMoving = true;
        SetNormalState();


        State = PuckState.Init;
        SetNormalState();
        SetIgnoreCollision();
    }
    /// <summary>
    /// Converts a phantom into a counted, Normal puck and plays its Appearance animation. It then
    /// deactivates itself if another puck sits within DistToOthersPux, or if PucksCount now exceeds
    /// 12. Because the puck is no longer a phantom at that point, OnDisable takes back the count
    /// just added.
    /// </summary>
    public void ResetPhantomState()
    {
        Animator.enabled = true;
        Animator.Play("Appearance");

        IsPhantomState = false;
        PuckController.Instance.PucksCount++;

        State = PuckState.Init;
        SetNormalState();

        SetIgnoreCollision();

       Vector2 vec = new Vector2(SelfTransform.position.x, SelfTransform.position.y);
       pucks = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<PuckGeneric>();
       for (var i = 0; i < pucks.Length; i++)
       {
           Vector2 vec1 = new Vector2(pucks[i].SelfTransform.position.x, pucks[i].SelfTransform.position.y);

           // The distance is measured in 2D, because FixedUpdate sets z from y and z differs
           // between pucks.
           if ((vec1 - vec).magnitude < DistToOthersPux)
           {
               // The pool scan includes this puck at distance 0, so the self match is skipped.
               if(this != pucks[i])
               {
                   AnaliticsController.Instance.PhantomPuxAnalyzer.AddCountOfBlockedPux(1);
                SetActive(false);
               return;

               }
           }
       }

        if (PuckController.Instance.PucksCount > 12f)
        {
            SetActive(false);
            return;
        }
    }


    public void SetPhantomColor()
    {
        // Keeps the current RGB and sets alpha to 0.3.
        MySprite.color = new Color(MySprite.color.r, MySprite.color.g, MySprite.color.b, 0.3f);
    }
    public void ResetColor()
    {

        MySprite.color = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// The guard accepts only Init, GetVelocity, Move and Absorption. Delayed calls therefore
    /// cannot revive a Destroing or FinalMerge puck. Calls on a puck that is already Normal change
    /// nothing and add no second handler.
    /// </summary>
    public override void SetNormalState()
    {
        if (State != PuckState.Init &&
            State != PuckState.GetVelocity &&
            State != PuckState.Move && 
            State != PuckState.Absorption)
        {
            return;
        }
        State = PuckState.Normal;
        Shining.SetActive(false);

        PucksPauseController.Instance.InvokeTimer(gameObject, DisableAnimator, 1);

        HideLine();

        InputController.Instance.OnTouchStay += DoNothing;
        InputController.Instance.OnTouchDown += SetVelocityState;
    }
    /// <summary>
    /// Every subscribed puck receives each touch-down. The ActiveObjects check keeps only the
    /// touched puck. A pending perk takes the touch instead of starting an aim.
    /// </summary>
    public void SetVelocityState()
    {
        if (!IsCanMoving)
        {
            return;
        }

        if (PerkWasUsed)
        {
            return;
        }

        if (IsPhantomState)
        {
            return;
        }

        if (!PuckController.Instance.IsPuckCanMoving)
        {
            return;
        }

        if (!InputController.ActiveObjects.Contains(gameObject))
        {
            return;
        }

        if (State != PuckState.Normal)
        {
            return;
        }

        if (Perks == PerkState.Bounce)
        {
            BouncePerkProcess();
            return;

        }
        else


        if (Perks == PerkState.Destroying)
        {
            DestroyPerkProcess();
            return;
        }
        else 

        if (Perks == PerkState.Multiply)
        {
            MultiplyPerkProcess();
            return;
        }

        // Starts aiming: the circle pulse restarts, DrawArrow runs every physics step, and the
        // release is awaited on OnTouchUp.
        State = PuckState.GetVelocity;

        timer = 0f;

        CircleIsAnimated = true;

        PuckBehaviour = DrawArrow;

         OnPressPux();

        InputController.Instance.OnTouchUp += SetMoveState;
    }

    /// <summary>
    /// Handles release. The pointer is converted to world space at the puck's own z. A release
    /// farther than DistantionNeedToHold on a non-trigger collider launches the puck; any other
    /// release returns it to Normal.
    /// </summary>
    public void SetMoveState()
    {
        if (State != PuckState.GetVelocity && State != PuckState.Normal && State==PuckState.Move && State != PuckState.Destroing)
        {
            return;
        }

        // Destroyed pucks are made kinematic in SetDestroingState, so they cannot be launched.
        if (SelfRigidbody2D.isKinematic)
        {
            return;
        }
        State = PuckState.Move;

        IsPuckMoving = true;

        // Starts a new combo count for this shot; SetDestroingState adds to it.
        PuckController.Instance.CountOfAbsorption = 0;

        PuckBehaviour = null;

        HideLine();

        InputPosition = MainCameraController.Instance.GameplayCamera.ScreenToWorldPoint(Input.mousePosition);
        InputPosition = new Vector3(InputPosition.x, InputPosition.y, SelfTransform.position.z);
        float distantion = Vector3.Distance(SelfTransform.position, InputPosition);

        if (distantion > DistantionNeedToHold && SelfCollider2D.isTrigger==false)
        {
            // When the board is full, further moves are blocked until SetFinalMergeState or
            // OnDisable brings the count below the maximum.
            if (PuckController.Instance.PucksCount >= PuckController.Instance.MaxCountOfPucks)
            {
                PuckController.Instance.IsPuckCanMoving = false;
            }

            GUIController.Instance.SaveGame();
            PuckController.Instance.SetAbilityToMove(false);

            Rigidbody.velocity = new Vector3();
            ReleaseSound();
            // The direction runs from the pointer to the puck, so the puck flies opposite to the
            // drag, like a slingshot.
            Vector3 dir = SelfTransform.position - InputPosition;

            float arrowPercent = MaxArrowDistantion - DistantionNeedToHold;
            float forsePercent = PuckController.Instance.MaxForse - PuckController.Instance.MinForse;

            // Maps drag length onto the force range. If MinForse were 1 and MaxForse 7, then
            // difference is 6/3 = 2. A 2-unit drag then gives (2-0.5)*2 = 3, within the clamp, for
            // a speed of 3*5 = 15.
            float difference = (forsePercent / arrowPercent);

            Trail.SetTail(this);

            float forse = Mathf.Clamp((dir.magnitude - DistantionNeedToHold) * difference, PuckController.Instance.MinForse, PuckController.Instance.MaxForse);
            Rigidbody.velocity = dir.normalized * forse * Forse;

            // A puck launched with the bounce perk returns to normal drag and material after
            // DurationOfBouncePerk seconds.
            if (SelfCollider2D.sharedMaterial == PucksPerkController.Instance.SuperBounceMaterial)
            {
                WithoutIgnoringPauseController.Instance.InvokeTimer(gameObject, NormalizationAfterPerk, DurationOfBouncePerk);
            }
            
            timer = 0f;

            CircleIsAnimated = false;

            ArrowLineSprite.enabled = false;

            Circle.transform.localScale = new Vector3(1f, 1f, 1f);

            ArrowLine.enabled = false;
        }
        else
        {
            SetNormalState();
        }

        // After a launch, the puck stops listening for touches while it moves.
        InputController.Instance.OnTouchStay -= DoNothing;
        InputController.Instance.OnTouchDown -= SetVelocityState;
        InputController.Instance.OnTouchUp   -= SetMoveState;
    }

    /// <summary>
    /// Marks the absorbing puck. It returns to Normal after 0.1 seconds only when it is slower than
    /// the threshold and IsMoving is set; otherwise it counts as still moving.
    /// </summary>
    public void SetAbsorptionState()
    {
        State = PuckState.Absorption;

        StatsController.Instance.UpBestGameMerge();

        if (Rigidbody.velocity.magnitude < MaxVelocityToGenerateNextMove && IsMoving)
        {
            PucksPauseController.Instance.InvokeTimer(gameObject, SetNormalState, 0.1f);
        }
        else
        {
            State = PuckState.Move;
        }
    }

    /// <summary>
    /// Removes an absorbed puck, or the puck hit by the destroy perk. It clears the undo flag,
    /// drops input, cancels this object's PucksPauseController timers, and freezes it as kinematic
    /// with its collider off, so it cannot trigger again. It then plays the Destroy animation.
    /// </summary>
    public void SetDestroingState()
    {
        PlayerPrefs.SetString("KEY_LOAD_UNDO", Lib.SerializeToString(false));
        Save2Controller.Instance.ResetUndoSaving();

        InputController.Instance.OnTouchStay -= DoNothing;
        InputController.Instance.OnTouchDown -= SetVelocityState;
        InputController.Instance.OnTouchUp   -= SetMoveState;

        PuckBehaviour = null;

        PucksPauseController.Instance.CancelInvokeTimer(gameObject);
        Rigidbody.isKinematic = true;
        HideLine();
        Rigidbody.velocity = new Vector2();
        if (SelfCollider2D.enabled)
        {
            SelfCollider2D.enabled = false;
        }
        State = PuckState.Destroing;
        Animator.enabled = true;
        Animator.SetTrigger("Destroy");
        // Counts destructions within the current shot. The count feeds ComboProccess and is reset
        // at the next launch.
        PuckController.Instance.CountOfAbsorption++;
        PuckController.Instance.PlusTimeInTimerMode(1.25f);

        ComboProccess();

        PucksPauseController.Instance.CancelInvokeTimer(PuckController.Instance.gameObject, PuckController.Instance.Loosing);
    }

    /// <summary>
    /// The guard stops a second call from decrementing PucksCount twice. OnDisable skips its
    /// decrement for FinalMerge pucks, so the puck is counted off exactly once. The crown appears 2
    /// seconds later.
    /// </summary>
    public void SetFinalMergeState()
    {
        if(State == PuckState.FinalMerge)
        {
            return;
        }

        PucksPauseController.Instance.CancelInvokeTimer(gameObject);

        State = PuckState.FinalMerge;
        PuckController.Instance.PucksCount--;

        if (PuckController.Instance.PucksCount < PuckController.Instance.MaxCountOfPucks)
        {
            PuckController.Instance.IsPuckCanMoving = true;
        }

        FinalMergeSound();
        WithoutIgnoringPauseController.Instance.InvokeTimer(gameObject, FinalMergeProccess, 2f);

        AnaliticsController.Instance.CrownsInGamePlaySession++;
        AnaliticsController.Instance.CrownAnalyzer.AddCrownInCurrentGame(1);
        StatsController.Instance.UpBestGameCrowns();

    }

    /// <summary>
    /// Only sets FinalMerge. Trigger merges and SetNormalState then ignore the puck, and OnDisable
    /// does not decrement the count, without the crown or analytics steps.
    /// </summary>
    public void SetUntouchbleState()
    {
        State = PuckState.FinalMerge;
    }

    /// <summary>
    /// Drag is saved only when it is nonzero, so applying the perk twice cannot overwrite the saved
    /// value with 0. Zero drag and the super-bounce material last until NormalizationAfterPerk.
    /// </summary>
    private void BouncePerkProcess()
    {
        PerkWasUsed = true;

        SelfCollider2D.sharedMaterial = PucksPerkController.Instance.SuperBounceMaterial;

        if(Rigidbody.drag != 0f)
        mDrag = Rigidbody.drag;

        Rigidbody.drag = 0f;

        ResetPerk();
    }


    /// <summary>
    /// Runs only when more pucks remain than the perk's minimum. The pre-decrement cancels the
    /// increment in SetDestroingState, so the perk's destruction does not add to the combo.
    /// </summary>
    private void DestroyPerkProcess()
    {
        PerkWasUsed = true;

        if (PuckController.Instance.PucksCount > PucksPerkController.Instance.MinCountOfPuxForDestroying)
        {
            PuckController.Instance.CountOfAbsorption--;
            SetDestroingState();
        }
        ResetPerk();
    }

    /// <summary>
    /// Doubles Score. ChangeSprite may then start the final merge if the new Score reaches
    /// MaxScore.
    /// </summary>
    private void MultiplyPerkProcess()
    {
        PerkWasUsed = true;

        Score *= 2;

        ChangeSprite(false);

        Animator.enabled = true;
        Animator.SetTrigger("Merging");
        ResetPerk();
    }
    /// <summary>
    /// Restores the drag saved in mDrag and switches back to the normal bounce material.
    /// </summary>
    private void NormalizationAfterPerk()
    {
        Rigidbody.drag = mDrag;

        SelfCollider2D.sharedMaterial = PucksPerkController.Instance.BounceMaterial;

    }

    /// <summary>
    /// Runs on each destroyed puck. Once more than one puck has been absorbed in the current shot,
    /// it shows an "xN" label and awards 2^(N+1) points. For example, N=3 gives 16 points and a
    /// "+16" label 0.9 units below.
    /// </summary>
    private void ComboProccess()
    {

        if (PuckController.Instance.CountOfAbsorption > 1 && Perks != PerkState.Destroying)
        {
            ComboTextGuiController ctg = PoolManagerCombo.Instance.GetObjectByHash("Combo") as ComboTextGuiController;

            // z of -49 places the combo label apart from the pucks, whose z comes from
            // FixedUpdate.
            ctg.SelfTransform.position = new Vector3(SelfTransform.position.x, SelfTransform.position.y, -49);

            ctg.SetX(PuckController.Instance.CountOfAbsorption);

            int count = (int)Mathf.Pow(2, PuckController.Instance.CountOfAbsorption + 1);


            {
                ScoreController.Instance.PlusScore(count);
                ComboTextGuiController ctg2 = PoolManagerCombo.Instance.GetObjectByHash("Combo") as ComboTextGuiController;

                ctg2.SelfTransform.position = new Vector3(SelfTransform.position.x, SelfTransform.position.y - 0.9f, SelfTransform.position.z);

                ctg2.SetText("+" + count);
            }


        }
    }

    public void SetPosition(Vector3 pos)
    {
        transform.position = pos;
    }

    public void SetActive(bool state)
    {
        gameObject.SetActive(state);
    }

    /// <summary>
    /// Applies an impulse that is random in [-value, value] on each axis. If any other puck with
    /// the same Score lies within 4.3 units, the impulse is replaced by the vector toward it, the
    /// last one found in pool order, whose size equals the distance. For example, a twin 3 units to
    /// the right gives an impulse of (3, 0) whatever value is.
    /// </summary>
    public void Shake(float value)
    {


        float Density = value;



        Vector2 vec = new Vector2(SelfTransform.position.x, SelfTransform.position.y);

        pucks = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<PuckGeneric>();


        Vector2 forse = new Vector2(UnityEngine.Random.Range(-Density, Density), UnityEngine.Random.Range(-Density, Density));

        for (var i = 0; i < pucks.Length; i++)
        {
            Vector2 vec1 = new Vector2(pucks[i].SelfTransform.position.x, pucks[i].SelfTransform.position.y);

            if ((vec1 - vec).magnitude < DistToOthersPux + 2)
            {
                if (this != pucks[i] && pucks[i].Score == Score)
                {
                    forse = (vec1 - vec);

                }
            }
        }

        SelfRigidbody2D.AddForce(forse, ForceMode2D.Impulse);

    }

    /// <summary>
    /// Stores the current velocity in CurrentVelocity.
    /// </summary>
    public void SetPause()
    {
        CurrentVelocity = Rigidbody.velocity;
    }

    /// <summary>
    /// Runs once per object, from OnEnable. It caches the arrow child and its sprite, and captures
    /// the rigidbody's drag before any perk changes it.
    /// </summary>
    public void Init()
    {
        if(WasInit)
        {
            return;
        }
        SetIgnoreCollision();
        ArrowLine = GetComponentInChildren<ArrowController>();
        ArrowLineSprite = ArrowLine.SelfSpriteRenderer;
        Drag = Rigidbody.drag;

        WasInit = true;
    }
    /// <summary>
    /// Releases the merge controller's dominating puck, then deactivates, which runs OnDisable.
    /// </summary>
    public void Diactivate()
    {
        PuxMergeController.ResetDominatingPux();

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Plays the Destroy animation and deactivates the puck 1 second later on a
    /// PucksPauseController timer.
    /// </summary>
    public void DestroyingAnimation()
    {
        Animator.enabled = true;
        Animator.SetTrigger("Destroy");
        PucksPauseController.Instance.InvokeTimer(gameObject, Diactivate, 1f);

    }

    public void DestroyXPux()
    {
        MultiplyGeneric mg = GetComponent<MultiplyGeneric>();
        mg.SetDestroyingState();


    }

    private bool DestroyXpux;

    /// <summary>
    /// Points and stretches the arrow toward a given position. Unlike the per-step version, it caps
    /// the length at MaxArrowDistantion but sets no minimum.
    /// </summary>
    public void DrawArrow(Vector3 position, float distantion)
    {
        this.InputPosition = position;

        if (!ArrowLineSprite.enabled)
        {
            ArrowLineSprite.enabled = true;
        }

        Vector3 dir = ArrowLine.SelfTransform.position - this.InputPosition;
        Quaternion rot = Quaternion.LookRotation(-dir, Vector3.forward);

        // Keeps only the z and w components of the look rotation, so the arrow turns within the
        // screen plane.
        ArrowLine.SelfTransform.rotation = new Quaternion(0, 0, rot.z, rot.w);

        float dist = distantion;

        if(dist > MaxArrowDistantion)
        {
            dist = MaxArrowDistantion;
        }

        ArrowLine.SelfTransform.localScale = new Vector3(ArrowLine.SelfTransform.localScale.x, dist, ArrowLine.SelfTransform.localScale.z);
    }

    /// <summary>
    /// Asks the perk controller to reset the perks 0.2 seconds later.
    /// </summary>
    private void ResetPerk()
    {
        PucksPauseController.Instance.InvokeTimer(PucksPerkController.Instance.gameObject, PucksPerkController.Instance.ResetPerks, 0.2f);
    }

    private void OnPressPux()
    {

    }

    private void AppearenceSound()
    {
        AudioController.Instance.PlayAudio("Appearence");
    }

    private void MergeSound()
    {
    }

    private void FinalMergeSound()
    {
        AudioController.Instance.PlayAudio("FinalMerge");
    }

    private void StringingSound()
    {
        AudioController.Instance.PlayAudio("OnPress");
    }

    private void ClashSound()
    {
        AudioController.Instance.PlayAudio("Clash");
    }

    private void ReleaseSound()
    {
        AudioController.Instance.PlayAudio("Release");
    }

    private void EdgeCollisionSound()
    {
        AudioController.Instance.PlayAudio("EdgeColl");
    }

    /// <summary>
    /// A loop that OnEnable starts 0.05 seconds after enable. It reschedules itself every 0.15
    /// seconds before checking the speed. Below MaxVelocityToGenerateNextMove, it requests
    /// SetNormalState, whose own state guard decides whether anything changes.
    /// </summary>
    private void CheckVelocity()
    {
        PuckVelocity = Rigidbody.velocity.magnitude;

        WithoutIgnoringPauseController.Instance.InvokeTimer(gameObject, CheckVelocity, 0.15f);

        if (PuckVelocity < MaxVelocityToGenerateNextMove)
        {
            SetNormalState();
        }
    }

    private void DisableAnimator()
    {
    }
    /// <summary>
    /// Recomputes solid-collision ignores against every active pooled puck. Same-score pairs pass
    /// through each other so that their triggers can merge them. Different-score pairs collide
    /// again unless both are phantoms, in which case their earlier setting stays.
    /// </summary>
    private void SetIgnoreCollision()
    {
        pucks = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<PuckGeneric>();
        for (var i = 0; i < pucks.Length; i++)
        {
            if (Score == pucks[i].Score)
            {
                if (SelfCollider2D.enabled && pucks[i].SelfCollider2D.enabled)
                {
                    Physics2D.IgnoreCollision(SelfCollider2D, pucks[i].SelfCollider2D, true);
                }
            }
            else
            {
                if (SelfCollider2D.enabled && pucks[i].SelfCollider2D.enabled)
                {
                    if (IsPhantomState == false || pucks[i].IsPhantomState == false)
                    {
                        Physics2D.IgnoreCollision(SelfCollider2D, pucks[i].SelfCollider2D, false);
                    }
                    
                }
            }
        }
    }
    private void SetIgnoreCollision(PuckGeneric other)
    {
        if(SelfCollider2D.enabled && other.SelfCollider2D.enabled)
        Physics2D.IgnoreCollision(SelfCollider2D, other.SelfCollider2D, true);
    }

    private void ResetIgnoreCollision(PuckGeneric puck)
    {
        if (SelfCollider2D.enabled && puck.SelfCollider2D.enabled)
        Physics2D.IgnoreCollision(SelfCollider2D, puck.SelfCollider2D, false);
    }

    /// <summary>
    /// Stop detection runs before the pause check, so OnPuckStop can fire while paused. Sprite
    /// depth comes from height: z = (y-6)*0.5-3, so y=2 gives -5 and y=6 gives -3.
    /// </summary>
    void FixedUpdate()
    {

        if(IsPuckMoving)
        {
            if(SelfRigidbody2D.velocity.sqrMagnitude < 1f)
            {
                IsPuckMoving = false;

                PuckStop();
            }
        }

        if (Timer.Instance.Pause)
        {
            return;
        }
        SelfTransform.position = new Vector3(SelfTransform.position.x, SelfTransform.position.y, ((SelfTransform.position.y- 6)*0.5f)-3);

        if (PuckBehaviour != null)
        {
            PuckBehaviour.Invoke();
        }
    }
    /// <summary>
    /// Takes a crown from the pool at this position, resets it, sends it away, and deactivates the
    /// puck. OnDisable sees FinalMerge and does not decrement again.
    /// </summary>
    private void FinalMergeProccess()
    {
        SpriteCrown sc = PoolManagerCrown.Instance.GetObjectByHash("Crown") as SpriteCrown;

        sc.SelfTransform.position = SelfTransform.position;
        sc.Reset();
        sc.GoAway();

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs every physics step while aiming. The puck moves to layer 2, Unity's Ignore Raycast
    /// layer, until HideLine restores layer 0. The circle pulses along AnimationCircle for its
    /// first second. The pull sound plays once each time the pointer moves past
    /// DistantionNeedToHold.
    /// </summary>
    private void DrawArrow()
    {

        if (gameObject.layer != 2)
        {
            gameObject.layer = 2;
        }

        InputPosition = MainCameraController.Instance.GameplayCamera.ScreenToWorldPoint(Input.mousePosition);
        float distantion = Vector2.Distance(SelfTransform.position, this.InputPosition);

        if (CircleIsAnimated)
        {
            timer += Time.deltaTime;
            float x = AnimationCircle.Evaluate(timer);
            Circle.transform.localScale = new Vector3(x, x);

            if (timer > 1)
            {
                timer = 0f;
                CircleIsAnimated = false;
                Circle.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }

        if (!CircleSprite.enabled)
        {
            CircleSprite.enabled = true;
        }

        if (distantion > DistantionNeedToHold)
        {
            
            ArrowLineSprite.enabled = true;
           
            if(IsStringing == false)
            {
                IsStringing = true;
                StringingSound();
            }
            
        }
        else
        {
            ArrowLineSprite.enabled = false;
            IsStringing = false;
        }

        Vector3 dir = ArrowLine.SelfTransform.position - this.InputPosition;
        Quaternion rot = Quaternion.LookRotation(-dir, Vector3.forward);

        ArrowLine.SelfTransform.rotation = new Quaternion(0, 0, rot.z, rot.w);

        // Arrow length and circle size are clamped to [DistantionNeedToHold, MaxArrowDistantion].
        // With the defaults, a 5-unit pull draws at 3.5, and a 0.2-unit pull draws at 0.5 with the
        // arrow hidden.
        float dist = distantion;

        if(distantion < DistantionNeedToHold)
        {
            dist = DistantionNeedToHold;
        }

        if (dist > MaxArrowDistantion)
        {
            dist = MaxArrowDistantion;
        }

        ArrowLine.SelfTransform.localScale = new Vector3(ArrowLine.SelfTransform.localScale.x, dist, ArrowLine.SelfTransform.localScale.z);

        CircleSprite.transform.localScale = new Vector3(dist, dist, dist);
        CircleSprite.transform.localPosition = new Vector3(0, 0.35f, 3.39f);
    }

    /// <summary>
    /// Also subscribed to LevelGenerator.OnLoose, so the aiming visuals disappear when the game is
    /// lost.
    /// </summary>
    private void HideLine()
    {
        if (ArrowLineSprite.enabled)
        {
            ArrowLineSprite.enabled = false;
        }
        if(CircleSprite != null && CircleSprite.enabled)
            CircleSprite.enabled = false;
        if (gameObject.layer != 0)
        {
            gameObject.layer = 0;
        }
    }

    private void ResetBehaviour()
    {
        PuckBehaviour = null;
    }

    /// <summary>
    /// Merge rules for overlapping triggers. Phantoms only add an ignore. Different Scores restore
    /// solid collision. Equal Scores let the faster puck, or either one at equal speed, absorb the
    /// other. Both pucks receive this callback; the first to run sets the other to Destroing, which
    /// makes the other's callback return early.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(State == PuckState.Destroing || State == PuckState.FinalMerge)
        {
            return;
        }

        PuckGeneric puck = other.gameObject.GetComponent<PuckGeneric>();



        if (puck == null || Rigidbody == null || puck.Rigidbody == null || puck.State == PuckState.Destroing || puck.State == PuckState.FinalMerge)
        {
            return;
        }

        if(puck.IsPhantomState || IsPhantomState)
        {
            SetIgnoreCollision(puck);

            return;
        }


        if (puck.Score != Score)
        {
            ResetIgnoreCollision(puck);
            return;
        }

        // For example, a puck moving at 12 meets a twin at 4: the 12 one absorbs. A puck at rest
        // never absorbs a moving twin.
        if (Rigidbody.velocity.magnitude >= puck.Rigidbody.velocity.magnitude)
        {
            PucksPauseController.Instance.CancelInvokeTimer(gameObject);



            MergeSound();
            Animator.enabled = true;
            Animator.SetTrigger("Merging");


            // The other puck is destroyed before Absorption, so its state already blocks a reverse
            // merge and its disabled collider stops further triggers.
            puck.SetDestroingState();
            puck.GetSameCollisionPuck(this);
            puck.SelfCollider2D.enabled = false;


            Absorption(puck);
            


        }
    }

    /// <summary>
    /// Multiplies Score by the bonus count. For example, 1024 times 8 gives 8192, which is capped
    /// to 4096 unless crown merging is on. The full new Score is added to the points, and
    /// ChangeSprite then starts the final merge if MaxScore is reached.
    /// </summary>
    public void XBonusCollision(MultiplyGeneric other)
    {
        int newscore = other.XBonusCount * Score;

        if(!isCrownMergingAvailable && newscore > MaxScore)
        {
            newscore = MaxScore;
        }

        ScoreController.Instance.PlusScore(newscore);

        other.SetTextScore(newscore);

        Score = newscore;
        ChangeSprite(false);
        AudioController.Instance.PlayAudio("Kombo");
        other.SetMergeState();
    }

    public void ItemCollision(ItemGeneric other)
    {
        other.SetMergeState();
    }


    /// <summary>
    /// Repeats the Enter checks on every physics step of an overlap, without the merge sound. A
    /// pair that could not merge on entry, for example while one was a phantom, merges once the
    /// conditions hold.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        if (State == PuckState.Destroing || State == PuckState.FinalMerge)       
        {
            return;
        }

        PuckGeneric puck = other.gameObject.GetComponent<PuckGeneric>();

        if (puck == null || Rigidbody == null || puck.Rigidbody == null || puck.State == PuckState.Destroing || puck.State == PuckState.FinalMerge)
        {
            return;
        }

        if (puck.IsPhantomState || IsPhantomState)
        {
            SetIgnoreCollision(puck);

            return;
        }


        if (puck.Score != Score)
        {
            ResetIgnoreCollision(puck);
            return;
        }

        if (Rigidbody.velocity.magnitude >= puck.Rigidbody.velocity.magnitude)
        {
            PucksPauseController.Instance.CancelInvokeTimer(gameObject);

            Animator.enabled = true;
            Animator.SetTrigger("Merging");
           

            puck.SetDestroingState();
            puck.GetSameCollisionPuck(this);
            puck.SelfCollider2D.enabled = false;


            Absorption(puck);
        }

    }

    /// <summary>
    /// Solid hits count only while the puck is moving. Edge hits place a pooled particle at the
    /// first contact point, with its x axis turned along the contact normal and its z at
    /// Z_POS_PARTICLE.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D other)
    {
        if (Rigidbody.velocity.magnitude <= 0)
        {
            return;
        }

        Animator.enabled = true;
        Animator.SetTrigger("Bounce");
        if (other.gameObject.tag != "Edge")
        {
            ClashSound();
        }
        else
        {
            ContactPoint2D contact = other.contacts[0];
            Quaternion rot = Quaternion.FromToRotation(Vector3.right, contact.normal);
            Vector3 pos = contact.point;

            Part part = PoolManagerPart.Instance.GetObjectByHash("CollisionEdge") as Part;

            part.SelfParticleSystem.Play();

            part.SelfTransform.position = new Vector3(pos.x, pos.y, Z_POS_PARTICLE);
            part.SelfTransform.rotation = rot;

            EdgeCollisionSound();

        }
    }

    /// <summary>
    /// With the super-bounce material, leaving a non-edge collision doubles the speed while it is
    /// under 80. For example, 50 becomes 100, and 90 stays 90.
    /// </summary>
    private void OnCollisionExit2D(Collision2D other)
    {
        if (Rigidbody.velocity.magnitude <= 0)
        {
            return;
        }

        if(SelfCollider2D.sharedMaterial != PucksPerkController.Instance.SuperBounceMaterial)
        {
            return;
        }

        if (other.gameObject.tag != "Edge")
        {
            if (Rigidbody.velocity.magnitude < 80)
            {
                Rigidbody.velocity *= 2;
            }
        }
    }

    /// <summary>
    /// Subscribed to OnTouchStay together with the other touch handlers; it does nothing.
    /// </summary>
    private void DoNothing()
    {

    }

    public void GetSameCollisionPuck(PuckGeneric samePuck)
    {
        SameCollisionPuck = samePuck;
    }

    /// <summary>
    /// Ends the bounce perk first, registers this puck as dominating on the other's merge
    /// controller, doubles Score, shows the new value on the absorbed puck, and adds it to the
    /// points. For example, two 64 pucks give 128 and add 128 points.
    /// </summary>
    private void Absorption(PuckGeneric other)
    {
        if (SelfCollider2D.sharedMaterial == PucksPerkController.Instance.SuperBounceMaterial)
        {
            NormalizationAfterPerk();
        }
        
        other.PuxMergeController.SetDominatingPux(this);

        SetAbsorptionState();

        Score *= 2;

        ChangeSprite(false);

        other.SetTextScore(Score);

        ScoreController.Instance.PlusScore(Score);
    }

    /// <summary>
    /// At or above MaxScore, the final merge starts and the sprite is drawn on top. Below it, crown
    /// merging is switched off. The crown text shows Score/MaxScore in integer division, so
    /// 8192/4096 shows "2". Passing false also resets the trail; OnEnable passes true.
    /// </summary>
    public void ChangeSprite(bool isEnable)
    {
        MySprite.sortingOrder = 0;

        if (Score >= MaxScore)
        {
          
            SetFinalMergeState();
            
            MySprite.sortingOrder = 20;
        }
        else
        {
            isCrownMergingAvailable = false;
        }

        if (isCrownMergingAvailable == true)
        {
            TextOnCrown.text = (Score/MaxScore).ToString();
            TextOnCrown.GetComponent<MeshRenderer>().sortingOrder = 25;
        }
        else
        {
            TextOnCrown.text = string.Empty;
        }

        MySprite.sprite         = PuckController.Instance.GetNewColorPuck(Score);

        if (!isEnable)
        {
            Trail.SetTail(this);
        }
    }

    /// <summary>
    /// Resets a pooled puck on reuse. It restarts the generation timer in TimeGenerationMode,
    /// restores Score, drag and physics, counts the puck, starts the CheckVelocity loop, and hooks
    /// the loss handlers. The bar is set before the count increment, so it shows the count without
    /// this puck.
    /// </summary>
    private void OnEnable()
    {
        if (BarController.Instance != null)
        {
            BarController.Instance.SetValue((int)PuckController.Instance.PucksCount);
        }

        if(PuckController.Instance.GameMode == GameMode.TimeGenerationMode)
        {
            PucksPauseController.Instance.CancelInvokeTimer(PuckController.Instance.gameObject);
            PucksPauseController.Instance.InvokeTimer(PuckController.Instance.gameObject, PuckController.Instance.CallGenerationPuck, PuckController.Instance.SecondToNextGeneratingInTimeGeneratingMode);
        }

        Init();

        Shining.SetActive(false);
        PucksPauseController.Instance.CancelInvokeTimer(gameObject);
        Score = StartScore;
        ChangeSprite(true);

        PucksPauseController.Instance.CancelInvokeTimer(gameObject);
        Animator.enabled = true;
        Animator.ResetTrigger("Destroy");
        Animator.ResetTrigger("FinalMerge");
        Rigidbody.drag = Drag;
        Rigidbody.isKinematic = false;
        Rigidbody.gravityScale = 0;

        SameCollisionPuck = null;

        SelfCollider2D.enabled = true;

        PuckBehaviour = null;

        PuckController.Instance.PucksCount++;

        GUIWrapper.Instance.ParameterPucksLeft.Value = PuckController.Instance.PucksCount;
        Trail.DisableTail();

        PucksPauseController.Instance.InvokeTimer(gameObject, CheckVelocity, 0.05f);


        LevelGenerator.Instance.OnLoose += ResetBehaviour;
        LevelGenerator.Instance.OnLoose += HideLine;
    }

    /// <summary>
    /// Unhooks all handlers. PucksCount is decremented unless the puck already left the count
    /// through the final merge or as a phantom. Moves are re-enabled below the maximum, except in
    /// LimitMoveMode with no moves left.
    /// </summary>
    private void OnDisable()
    {
        if (BarController.Instance != null)
        {
            BarController.Instance.SetValue((int)PuckController.Instance.PucksCount);
        }

        InputController.Instance.OnTouchStay -= DoNothing;
        InputController.Instance.OnTouchDown -= SetVelocityState;
        InputController.Instance.OnTouchUp -= SetMoveState;

        LevelGenerator.Instance.OnLoose -= HideLine;
        LevelGenerator.Instance.OnLoose -= ResetBehaviour;

        if (State != PuckState.FinalMerge)
        {
            if(IsPhantomState == false)
            PuckController.Instance.PucksCount--;
            if (PuckController.Instance.PucksCount < PuckController.Instance.MaxCountOfPucks)
            {
                if (PuckController.Instance.GameMode != GameMode.LimitMoveMode || PuckController.Instance.GameMode == GameMode.LimitMoveMode && PuckController.Instance.limitCountOfMoves > 0)
                PuckController.Instance.IsPuckCanMoving = true;
            }
           
        }
        else
        {
            if (State != PuckState.FinalMerge && PuckController.Instance.GameMode == GameMode.LimitMoveMode) 
            {
                if (PuckController.Instance.PucksCount < PuckController.Instance.MaxCountOfPucks && PuckController.Instance.limitCountOfMoves>0)
                    PuckController.Instance.IsPuckCanMoving = true;
            }
        }



        if (State != PuckState.Destroing && State != PuckState.FinalMerge)
        {
            if (GUIWrapper.Instance.ParameterPucksLeft != null)
                GUIWrapper.Instance.ParameterPucksLeft.Value = PuckController.Instance.PucksCount;
        }

        PucksPauseController.Instance.CancelInvokeTimer(gameObject);
    }

    /// <summary>
    /// Unhooks the same handlers as OnDisable.
    /// </summary>
    private void OnDestroy()
    {
        InputController.Instance.OnTouchStay -= DoNothing;
        InputController.Instance.OnTouchDown -= SetVelocityState;
        InputController.Instance.OnTouchUp -= SetMoveState;

        LevelGenerator.Instance.OnLoose -= HideLine;
        LevelGenerator.Instance.OnLoose -= ResetBehaviour;
    }


	private void PuckStop()
	{
		if (OnPuckStop != null){
			OnPuckStop(this, null);
		}
	}
}
