/*
 * Acts as one step of a TemplateUtTimer: it executes the expression from the action attribute when
 * the timer calls Run, but only while active. The active flag is persisted under the timer's key
 * prefix plus this object's name and defaults to true when nothing is stored. The enclosing timer
 * is found through ResolveTemplate and cached.
 */
using System;
using System.Linq;

using UnityEngine;
using UTXmlParser;
using Attribute = UTXmlParser.Attribute;

public class TemplateUtTimerAction : TemplateBase
{
    TemplateUtTimer mTimer;
    TemplateUtStorage mStorage;
    IExpression mAction;

    Boolean mIsActive;

    public override void OnSetup(Tag tag)
    {
        Alvonor.Core.XLog.Out("IT IS START OF TemplateUtTimerAction __________");

        ResolveTimer();

        Attribute attributeStorage = Tag.FindAttribute("storage");
        if (attributeStorage != null) {
            mStorage = TemplateRoot.Instance.FindTemplate<TemplateUtStorage>(attributeStorage.Value);
            if (mStorage == null) {
                Alvonor.Core.XLog.OutError(
                    "TemplateUtTimerAction - please specify correct parameter: storage");
            }
        }
        else {
            // Uses whatever storage the timer holds at this moment, so this depends on the timer
            // having been set up first.
            mStorage = mTimer.Storage;
        }

        Attribute attributeAction = Tag.FindAttribute("action");
        if (attributeAction != null) {
            mAction = Expression.Create(this, attributeAction.Value);
        } else {
            Alvonor.Core.XLog.OutError(
                "TemplateUtTimerAction - parameter reqired: action");
        }

        SetActive();
    }

    public Boolean IsActive
    {
        get { return mIsActive; }
        set { mIsActive = value;
            // Every assignment writes through to storage, even when the value is unchanged.
            mStorage.SetValue(StorageName, value);
        }
    }

    public void Run()
    {
        if (IsActive) {
            mAction.Execute();
        }
    }

    String StorageName
    {
        get {
            ResolveTimer();

            // For example, timer Daily and action Bonus give the key Timer.Daily.Bonus.
            return string.Join(".", mTimer.StorageName, name);
        }
    }

    void SetActive()
    {
        if (mStorage.HasKey(StorageName)) {
            // The stored value is cast straight to Boolean, which matches what the IsActive setter
            // writes.
            mIsActive = (Boolean) mStorage.GetValue(StorageName);
        }
        else {
            mIsActive = true;
        }
    }

    void ResolveTimer()
    {
        if (mTimer == null) {
            mTimer = this.ResolveTemplate<TemplateUtTimer>();
        }
    }
}
