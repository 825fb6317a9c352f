/*
 * Keeps two parameters equal both ways by subscribing to each OnChange and copying a differing
 * value across. Dispose unsubscribes both handlers, after which values move only through
 * ApplyPrimary or ApplySecondary.
 */
using System;

public class BindingAuto : IDisposable, IBinding {
    IParameter mPrimary;
    IParameter mSecondary;

    public BindingAuto (IParameter primary, IParameter secondary) {
        mPrimary = primary;
        mPrimary.OnChange += OnPrimaryChanged;

        mSecondary = secondary;
        mSecondary.OnChange += OnSecondaryChanged;
    }

    public IParameter Primary {
        get {
            return mPrimary;
        }
    }

    public IParameter Secondary {
        get {
            return mSecondary;
        }
    }

    public void ApplyPrimary () {
        Secondary.Value = Primary.Value;
    }

    public void ApplySecondary () {
        Primary.Value = Secondary.Value;
    }

    public void Dispose () {
        mPrimary.OnChange -= OnPrimaryChanged;
        mSecondary.OnChange -= OnSecondaryChanged;
    }

    /// <summary>
    /// The finalizer cannot run while either parameter is reachable, because their events hold
    /// delegates to this object, so syncing reliably stops only through an explicit Dispose.
    /// </summary>
    ~BindingAuto () {
        Dispose ();
    }

    void OnPrimaryChanged (IParameter parameter) {
        if (mSecondary.Value != parameter.Value) {
            mSecondary.Value = parameter.Value;
        }
    }

    void OnSecondaryChanged (IParameter parameter) {
        if (mPrimary.Value != parameter.Value) {
            mPrimary.Value = parameter.Value;
        }
    }
}
