// Stand-in for the Unity engine's UI: UnityEvents with real listener lists, the UI components
// that the game reads and writes (Toggle and Slider fire onValueChanged only on a change, the
// Slider clamps), CanvasGroup, and a host call that clicks a button or toggle as a touch would.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> mListeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => mListeners.Add(call);
        public void RemoveListener(UnityAction call) => mListeners.Remove(call);
        public void RemoveAllListeners() => mListeners.Clear();

        /// <summary>
        /// Only runtime listeners are called; Unity's UnityEvent also calls the persistent ones set
        /// in the Inspector.
        /// </summary>
        public void Invoke()
        {
            foreach (UnityAction listener in mListeners.ToArray())
                listener();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> mListeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => mListeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => mListeners.Remove(call);
        public void RemoveAllListeners() => mListeners.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in mListeners.ToArray())
                listener(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    #region Graphics

    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }

    #endregion

    #region Controls

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = new Color(1f, 1f, 1f, 1f),
            highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
            pressedColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 1f),
            disabledColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 0.5019608f)
        };
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

        /// <summary>Interactable, and no CanvasGroup above it forbids it.</summary>
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            // Every enabled group up the chain counts here. Unity stops climbing at a group with
            // ignoreParentGroups set, which this CanvasGroup lacks.
            foreach (CanvasGroup group in GetComponentsInParent<CanvasGroup>())
                if (group.enabled && !group.interactable) return false;
            return true;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        // runtime listeners belong to this instance: a clone starts with none
        [NonSerialized] ButtonClickedEvent mOnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return mOnClick; }
            set { mOnClick = value; }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [NonSerialized] public ToggleEvent onValueChanged = new ToggleEvent();

        bool mIsOn;

        public bool isOn
        {
            get { return mIsOn; }
            set
            {
                if (mIsOn == value) return;
                mIsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        [NonSerialized] SliderEvent mOnValueChanged = new SliderEvent();
        float mValue, mMin, mMax = 1f;

        public SliderEvent onValueChanged
        {
            get { return mOnValueChanged; }
            set { mOnValueChanged = value; }
        }

        public float minValue
        {
            get { return mMin; }
            set { mMin = value; Set(mValue); }
        }

        public float maxValue
        {
            get { return mMax; }
            set { mMax = value; Set(mValue); }
        }

        public float value
        {
            get { return mValue; }
            set { Set(value); }
        }

        /// <summary>
        /// Only clamps to minValue..maxValue. Unlike Unity's Slider, there is no wholeNumbers
        /// rounding.
        /// </summary>
        void Set(float input)
        {
            float clamped = Mathf.Clamp(input, mMin, mMax);
            if (clamped == mValue) return;
            mValue = clamped;
            mOnValueChanged.Invoke(clamped);
        }
    }

    public class Scrollbar : Selectable
    {
        float mValue;

        public float value
        {
            get { return mValue; }
            // Only clamps; this Scrollbar has no onValueChanged, while Unity's fires one when the
            // value changes.
            set { mValue = Mathf.Clamp01(value); }
        }
    }

    public class InputField : Selectable
    {
        string mText = "";

        public string text
        {
            get { return mText; }
            // Keeps any string as given; Unity's InputField also applies its character limit and
            // content type.
            set { mText = value ?? ""; }
        }
    }

    #endregion
}

namespace UnityEngine.StandIn
{
    /// <summary>What a touch on the UI does, for the player and the tests.</summary>
    public static class UiInput
    {
        /// <summary>
        /// Clicks the object as a tap does: each active, enabled and interactable toggle on it
        /// flips and each such button fires onClick. Says whether anything took the click.
        /// </summary>
        public static bool Click(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) return false;
            bool clicked = false;
            foreach (Selectable selectable in target.GetComponents<Selectable>())
            {
                if (!selectable.IsActive() || !selectable.IsInteractable()) continue;
                // The event system logs what a listener throws and goes on.
                try
                {
                    if (selectable is Toggle toggle)
                        toggle.isOn = !toggle.isOn;
                    else if (selectable is Button button)
                        button.onClick.Invoke();
                    else
                        continue;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                clicked = true;
            }
            return clicked;
        }

        /// <summary>Types into the input field on the object; says whether there was one.</summary>
        public static bool Type(GameObject target, string text)
        {
            InputField field = target != null ? target.GetComponent<InputField>() : null;
            if (field == null || !field.IsActive() || !field.IsInteractable()) return false;
            field.text = text;
            return true;
        }
    }
}
