/*
 * Script command that opens dialog templates and keeps the open dialogs on a static stack shared
 * by all instances. ShowDialog activates a dialog, plays its show animation, pushes it and moves
 * it in front of its siblings. The static Hide methods, called by the dialog hide command, play a
 * hide animation, schedule a front move and the dialog's disabling for when the clip ends, and
 * take the dialog off the stack.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Expression command ui dialog show.
/// </summary>
public class ExpressionCommandUiDialogShow : ExpressionCommand {

    #region NestedTypes

    enum SetDepthOperation
    {
        Add,
        Sub
    }

    /// <summary>
    /// Wraps a delayed SetDepth call as a command, so ExecuteAfter can run it when a hide animation
    /// ends. It takes no parameters.
    /// </summary>
    class DepthManager : ICommand
    {
        GameObject mGO;
        int mDepthOffset;
        SetDepthOperation mOP;

        public DepthManager(GameObject go, int depthOffset, SetDepthOperation op)
        {
            mGO = go;
            mDepthOffset = depthOffset;
            mOP = op;
        }

        public List<IParameter> Parameters {
            get {
                return null;
            }
        }

        public void Execute ()
        {
            SetDepth(mGO, mDepthOffset, mOP);
        }
    }

    #endregion

    const int DepthBase = 1000;
    const int DepthOffset = 20;

    TemplateUiDialog mCurrentDialog;

    static Stack<TemplateUiDialog> mDialogStack = new Stack<TemplateUiDialog>();

    protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {

        var countInput = input.Count();
        if (countInput != 2)
        {
            Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiDialogShow '{0}' has incorrect parameters", name));
            return;
        }

        ShowDialog(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsString);
    }

    /// <summary>
    /// Show dialog.
    /// </summary>
    /// <param name="showDialogName">Name.</param>
    /// <param name="showDialogAnimation">Show dialog animation.</param>
    public void ShowDialog(string showDialogName, string showDialogAnimation)
    {
        if (mCurrentDialog == null)
        {
            mCurrentDialog = TemplateRoot.Instance.FindTemplate<TemplateUiDialog>(showDialogName);
        }

        if (mCurrentDialog != null)
        {
            mCurrentDialog.gameObject.SetActive(true);
            mCurrentDialog.ShownAfter(UTGameObject.Play(mCurrentDialog.gameObject, TemplateUtResource.FindResource(showDialogAnimation).AsAnimation).length);
            mDialogStack.Push (mCurrentDialog);
            // The value passed grows with the stack size. With one dialog already open, this push
            // makes Count 2, giving 1000 + 20 * 2 = 1040.
            SetDepth(mCurrentDialog.gameObject, DepthBase + DepthOffset * mDialogStack.Count, SetDepthOperation.Add);

        }
        else
        {
            Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiDialogShow '{0}' can't find menu: {1}", name, showDialogName));
        }
    }

    public static void Hide(string id, string hideDialogAnimation)
    {
        var dialog = TemplateRoot.Instance.FindTemplate<TemplateUiDialog>(id);

        if (mDialogStack.Contains (dialog)) {
            // This query is lazy, so it is evaluated each time it is enumerated. Here that happens
            // before the stack is replaced, and it matches every entry of the dialog if the dialog
            // was pushed more than once.
            var removed = mDialogStack.Where (x => x == dialog);

            var anim = TemplateUtResource.FindResource(hideDialogAnimation).AsAnimation;

            foreach (var dial in mDialogStack) {
                Alvonor.Core.XLog.Out("dialog = " + dial.name);
            }
            foreach (var dial in removed) {
              
                // Each matching entry plays the clip. It then schedules the front move, built with
                // the topmost dialog's object, and its own disabling for when the clip ends.
                float seconds = UTGameObject.Play (dial.gameObject, anim).length;
                dial.ExecuteAfter (new DepthManager (mDialogStack.Peek ().gameObject, DepthBase + DepthOffset * mDialogStack.Count (), SetDepthOperation.Sub), seconds);
                dial.DisableAfter (seconds);

            }

            // A stack built from an enumeration pushes the items in the order they come out (top
            // first), so they are reversed to keep the old order.
            var newStack = new Stack<TemplateUiDialog> (mDialogStack.Except (removed).Reverse ());

            foreach (var dial in newStack) {
                Alvonor.Core.XLog.Out("dialog = " + dial.name);
            }

            // The stack is replaced only after the loops, so the enumerations above still work on
            // the old contents.
            mDialogStack.Clear ();
            mDialogStack = newStack;
        }
    }

    public static void Hide(string hideDialogAnimation)
    {
        // When no dialog is open, the method returns without playing anything.
        if (!mDialogStack.Any ())
            return;
        // The top dialog plays the clip and gets its front move and disabling scheduled for the
        // clip's length. It is popped at once, so the stack drops it before the animation
        // finishes.
        float seconds = UTGameObject.Play (mDialogStack.Peek ().gameObject, TemplateUtResource.FindResource (hideDialogAnimation).AsAnimation).length;
        mDialogStack.Peek ().ExecuteAfter (new DepthManager (mDialogStack.Peek ().gameObject, DepthBase + DepthOffset * mDialogStack.Count (), SetDepthOperation.Sub), seconds);
        mDialogStack.Peek ().DisableAfter (seconds);
        mDialogStack.Pop();
    }

    static void SetDepth(GameObject go, int depthOffset, SetDepthOperation op)
    {
        // Moves the object to the last sibling index, which Unity UI draws above its siblings.
        go.transform.SetSiblingIndex (go.transform.parent.childCount - 1);
    }
}
