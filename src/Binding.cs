/// <summary>
/// Keeps two parameters' values equal in both directions: the constructor subscribes a handler to
/// each OnChange, and each handler copies the changed value to the other parameter only when it
/// differs, so the echoed change is not written again. ApplyPrimary and ApplySecondary force a
/// one-way copy.
/// </summary>
public class Binding {
    IParameter mPrimary;
    IParameter mSecondary;

    public Binding (IParameter primary, IParameter secondary) {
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
