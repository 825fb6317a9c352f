/*
 * Holds a parameter pair without subscribing to any event, so values move only when ApplyPrimary
 * or ApplySecondary is called; Dispose has no work and the finalizer only calls it.
 */
using System;

public class BindingManual : IDisposable, IBinding {
    IParameter mPrimary;
    IParameter mSecondary;

    public BindingManual (IParameter primary, IParameter secondary) {
        mPrimary = primary;
        mSecondary = secondary;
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
    }

    ~BindingManual () {
        Dispose ();
    }
}
