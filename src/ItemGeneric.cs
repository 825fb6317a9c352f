/*
 * Coin pickup that a puck collects by touching it. SetInitState makes the collider solid, makes it
 * ignore each puck collider currently enabled under the puck pool, and passes EnableTrigger to the
 * pause controller's timer so the collider later becomes a trigger. The first PuckGeneric to enter
 * the trigger clears CanTrigger and is told through ItemCollision, then PickUpItem plays a sound,
 * adds CoinsCount to the coin parameter and shows a combo label.
 */
using UnityEngine;

public class ItemGeneric : GenerateBase
{
    public PuckState State;
    public int CoinsCount;

    private PuckGeneric[] pucks;
    private bool CanTrigger;

    /// <summary>
    /// Установка начального состояния для префаба
    /// </summary>
    public override void SetInitState()
    {
        // Resetting the flag here lets a pooled item be collected once per SetInitState call.
        CanTrigger = true;
        State = PuckState.Init;
        SetTrigger(false);
        SetIgnoreCollision();
        OtherPauseController.Instance.InvokeTimer(gameObject, EnableTrigger, 1);
        SelfCollider2D.enabled = true;
    }

    /// <summary>
    /// Установка нормального состояния для префаба
    /// </summary>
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
        State = PuckState.Destroing;
        Animator.SetTrigger("Destroy");
    }
    public void SetIgnoreCollision()
    {
        // Only colliders enabled at this moment are ignored; pucks enabled later can still collide
        // with the item.
        pucks = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<PuckGeneric>();
        for (int i = 0; i < pucks.Length; i++)
        {
            if (pucks[i].SelfCollider2D.enabled)
            {
                Physics2D.IgnoreCollision(SelfCollider2D, pucks[i].SelfCollider2D, true);
            }
        }
    }
    /// <summary>
    /// Логика, срабатывающая при взаимодействии с блоком
    /// </summary>
    void PickUpItem()
    {
        AudioController.Instance.PlayAudio("Cash");
        // Adds to the current integer value, e.g. 40 coins with CoinsCount 5 becomes 45 and the
        // label reads "+5 c".
        GUIWrapper.Instance.ParameterPrototypeCoins.Value = GUIWrapper.Instance.ParameterPrototypeCoins.ValueAsInteger + CoinsCount;
        ComboTextGuiController combo = PoolManagerCombo.Instance.GetObjectByHash("Combo") as ComboTextGuiController;
        combo.SelfTransform.position = SelfTransform.position - Vector3.up * 1.5f;
        combo.SetText("+" + CoinsCount + " c");
    }

    /// <summary>
    /// Отключает активность префаба
    /// </summary>
    private void ItemDiactivate()
    {
        SetActive(false);
    }



    void OnTriggerEnter2D(Collider2D other)
    {
        if (!CanTrigger)
        {
            return;
        }
        PuckGeneric puck = other.gameObject.GetComponent<PuckGeneric>();
        if (puck == null)
            return;
        // Cleared before the puck is notified, so further contacts are ignored until SetInitState
        // runs again.
        CanTrigger = false;
        puck.ItemCollision(this);
        PickUpItem();
    }

    private void EnableTrigger()
    {
        SetTrigger(true);
    }
    private void SetTrigger(bool state)
    {
        SelfCollider2D.isTrigger = state;
    }

    void OnEnable()
    {
    }
}
