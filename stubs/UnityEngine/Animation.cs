// Stand-in for the Unity engine's animation and audio: the Animator keeps its parameters and
// triggers (no state machine runs), its controller's clips and parameters are set by the host, and
// the clips' animation events are registered by the host (UnityEngine.StandIn.AnimationEvents);
// the legacy Animation keeps clip states whose time runs with simulated time; AnimationCurve
// evaluates linearly between keys; audio keeps its state and logs only when asked to.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    #region Animator

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; } = "";
        public int nameHash => Animator.StringToHash(name);
        public AnimatorControllerParameterType type { get; set; } = AnimatorControllerParameterType.Trigger;
    }

    /// <summary>The controller asset: its clips, and (set by the host) its parameters.</summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        public AnimatorControllerParameter[] parameters { get; set; } = new AnimatorControllerParameter[0];
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // the host's animation events: asset data, kept by clones
        internal List<AnimationEvents.Entry> mEvents;

        // this instance's parameter values and set triggers
        [NonSerialized] readonly Dictionary<int, object> mValues = new Dictionary<int, object>();
        [NonSerialized] readonly HashSet<int> mTriggers = new HashSet<int>();

        public AnimatorControllerParameter[] parameters =>
            runtimeAnimatorController != null ? runtimeAnimatorController.parameters.ToArray() : new AnimatorControllerParameter[0];

        /// <summary>The engine's name hash: CRC-32 of the UTF-8 name.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        public void SetTrigger(int id)
        {
            mTriggers.Add(id);
            AnimationEvents.Started(this, id);
        }

        public void ResetTrigger(string name) => mTriggers.Remove(StringToHash(name));

        public void SetBool(string name, bool value) => mValues[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => mValues[id] = value;
        public void SetFloat(string name, float value) => mValues[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => mValues[id] = value;
        public void SetInteger(string name, int value) => mValues[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => mValues[id] = value;

        public void Play(string stateName) => AnimationEvents.Started(this, StringToHash(stateName));
    }

    #endregion

    #region Legacy animation

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>A clip's state on one Animation: time runs with simulated time while it plays.</summary>
    public class AnimationState
    {
        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
        }

        public string name { get; }
        public AnimationClip clip { get; }
        public float length => clip != null ? clip.length : 0f;

        float mTime, mStamp, mSpeed = 1f;
        bool mPlaying;

        float Raw => mPlaying ? mTime + (Time.time - mStamp) * mSpeed : mTime;

        /// <summary>A clip that has played to its end stops and rewinds, as a clip that plays once does.</summary>
        internal void Settle()
        {
            if (!mPlaying) return;
            float raw = Raw;
            if (mSpeed > 0f && raw >= length || mSpeed < 0f && raw <= 0f)
            {
                mPlaying = false;
                mTime = 0f;
            }
        }

        internal void Hold()
        {
            Settle();
            mTime = Raw;
            mStamp = Time.time;
        }

        public float time
        {
            get { Settle(); return Raw; }
            set { Hold(); mTime = value; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        public float speed
        {
            get { return mSpeed; }
            set { Hold(); mSpeed = value; }
        }

        internal bool Playing
        {
            get { Settle(); return mPlaying; }
            set { Hold(); mPlaying = value; }
        }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;

        // the clips by name are part of the component; their states belong to this instance
        List<string> mNames = new List<string>();
        List<AnimationClip> mClips = new List<AnimationClip>();
        [NonSerialized] readonly Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();

        public void AddClip(AnimationClip clip, string newName)
        {
            int index = mNames.IndexOf(newName);
            if (index >= 0)
            {
                mClips[index] = clip;
                mStates.Remove(newName);
            }
            else
            {
                mNames.Add(newName);
                mClips.Add(clip);
            }
        }

        public AnimationClip GetClip(string name)
        {
            int index = mNames.IndexOf(name);
            return index >= 0 ? mClips[index] : null;
        }

        public AnimationState this[string name]
        {
            get
            {
                if (mStates.TryGetValue(name, out AnimationState state)) return state;
                AnimationClip found = GetClip(name);
                if (found == null) return null;
                return mStates[name] = new AnimationState(name, found);
            }
        }

        public bool isPlaying => mNames.Any(n => this[n].Playing);

        public bool IsPlaying(string name) => this[name] != null && this[name].Playing;

        public bool Play() => clip != null && Play(mNames.Contains(clip.name) ? clip.name : AddDefault());

        string AddDefault()
        {
            AddClip(clip, clip.name);
            return clip.name;
        }

        /// <summary>Plays the named clip from its current time and stops the others.</summary>
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            foreach (string other in mNames)
                if (other != animation) this[other].Playing = false;
            state.Playing = true;
            return true;
        }
    }

    #endregion

    #region Curves

    [Serializable]
    public struct Keyframe
    {
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }

        public float time { get; set; }
        public float value { get; set; }
    }

    /// <summary>A curve through its keys, straight between them and flat outside them.</summary>
    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> mKeys = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return mKeys.ToArray(); }
            set { mKeys = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToList(); }
        }

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));

        /// <summary>Inserts the key in time order; -1 if a key already has that time.</summary>
        public int AddKey(Keyframe key)
        {
            if (mKeys.Any(k => k.time == key.time)) return -1;
            int index = mKeys.TakeWhile(k => k.time < key.time).Count();
            mKeys.Insert(index, key);
            return index;
        }

        public float Evaluate(float time)
        {
            if (mKeys.Count == 0) return 0f;
            if (time <= mKeys[0].time) return mKeys[0].value;
            for (int i = 1; i < mKeys.Count; i++)
            {
                Keyframe a = mKeys[i - 1], b = mKeys[i];
                if (time <= b.time)
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
            }
            return mKeys[mKeys.Count - 1].value;
        }
    }

    #endregion

    #region Audio

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>A source plays until Stop, or until a clip of known length ends unless it loops.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        [NonSerialized] bool mPlaying;
        [NonSerialized] float mStarted;

        public bool isPlaying =>
            mPlaying && (loop || clip == null || clip.length <= 0f || Time.time - mStarted < clip.length);

        public void Play()
        {
            mPlaying = true;
            mStarted = Time.time;
            Log("play", clip, volume);
        }

        public void Stop()
        {
            if (mPlaying) Log("stop", clip, volume);
            mPlaying = false;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) => Log("play at point", clip, volume);

        static void Log(string what, AudioClip clip, float volume)
        {
            if (Settings.LogAudio)
                Debug.Log("Audio " + what + ": " + (clip != null ? clip.name : "(no clip)") + " volume " + volume);
        }
    }

    #endregion
}

namespace UnityEngine.StandIn
{
    public static partial class Settings
    {
        /// <summary>GAME_LOG_AUDIO=1: audio logs what it plays.</summary>
        public static bool LogAudio = Env("GAME_LOG_AUDIO", "0") == "1";
    }

    /// <summary>
    /// The animation events of the clips (asset data, which the host registers): after a trigger
    /// or a Play of a state, the method is sent to the animator's object once the delay of
    /// simulated time has run. The delay runs while the animator is enabled (times its speed);
    /// the event is dropped if the object is deactivated first.
    /// </summary>
    public static class AnimationEvents
    {
        internal sealed class Entry
        {
            internal int Hash;
            internal float Delay;
            internal string Method;
        }

        /// <summary>The state name under which an event belongs to the default state, which plays whenever the animator is enabled on an active object.</summary>
        public const string DefaultState = "";

        /// <summary>Registers an event on an animator; clones made later keep it.</summary>
        public static void Register(Animator animator, string triggerOrState, float delay, string method)
        {
            if (animator.mEvents == null) animator.mEvents = new List<Entry>();
            animator.mEvents.Add(new Entry { Hash = Animator.StringToHash(triggerOrState), Delay = delay, Method = method });
        }

        internal static void Enabled(Animator animator) => Started(animator, Animator.StringToHash(DefaultState));

        internal static void Started(Animator animator, int hash)
        {
            if (animator.mEvents == null || !animator.gameObject.activeInHierarchy) return;
            foreach (Entry entry in animator.mEvents.Where(e => e.Hash == hash))
                Wait(animator, entry, entry.Delay);
        }

        static void Wait(Animator animator, Entry entry, float remaining) =>
            Engine.Schedule(Engine.FrameTime, () =>
            {
                if (animator == null || !animator.gameObject.activeInHierarchy) return;
                if (animator.enabled) remaining -= Engine.FrameTime * animator.speed;
                if (remaining > 1e-4f)
                    Wait(animator, entry, remaining);
                else
                    animator.gameObject.SendMessage(entry.Method, SendMessageOptions.DontRequireReceiver);
            });
    }
}
