// Stand-in for the Unity engine's Transform and RectTransform: the hierarchy in sibling order and
// local position, rotation and scale composed with the parent's into world values.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        Transform mParent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public Transform root => mParent == null ? this : mParent.root;
        public int childCount => Children.Count;
        public Transform GetChild(int index) => Children[index];
        public IEnumerator GetEnumerator() => new List<Transform>(Children).GetEnumerator();

        /// <summary>
        /// Scales are multiplied per axis and rotation is ignored; Unity's lossyScale also takes in
        /// the skew of rotated, unevenly scaled parents.
        /// </summary>
        public Vector3 lossyScale => mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale);

        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
            set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 eulerAngles => ToEuler(rotation);
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        static float Divide(float a, float b) => b == 0f ? 0f : a / b;

        public void Translate(Vector3 translation) => position += rotation * translation;

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        /// <summary>Moves the object under a new parent, keeping its world placement when asked.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == mParent) return;
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            bool before = gameObject.activeInHierarchy;

            mParent?.Children.Remove(this);
            mParent = newParent;
            mParent?.Children.Add(this);

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = mParent == null ? Vector3.one : mParent.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }

            bool after = gameObject.activeInHierarchy;
            if (before != after)
            {
                if (after) Engine.Activate(gameObject);
                else Engine.Deactivate(gameObject);
            }
        }

        /// <summary>
        /// A root answers 0 here, while Unity gives a root its place among the scene's root
        /// objects; SetSiblingIndex likewise does nothing on a root.
        /// </summary>
        public int GetSiblingIndex() => mParent == null ? 0 : mParent.Children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (mParent == null) return;
            mParent.Children.Remove(this);
            mParent.Children.Insert(Mathf.Clamp(index, 0, mParent.Children.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        /// <summary>Finds a child by name, or by a path of names separated by '/'.</summary>
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.Children)
                    if (child.name == part) { next = child; break; }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public bool IsChildOf(Transform other)
        {
            for (Transform t = this; t != null; t = t.mParent)
                if (t == other) return true;
            return false;
        }

        static Vector3 ToEuler(Quaternion q)
        {
            float sinX = 2f * (q.w * q.x - q.y * q.z);
            float x = Mathf.Abs(sinX) >= 1f ? Mathf.Sign(sinX) * 90f : (float)System.Math.Asin(sinX) * Mathf.Rad2Deg;
            float y = Mathf.Atan2(2f * (q.w * q.y + q.x * q.z), 1f - 2f * (q.x * q.x + q.y * q.y)) * Mathf.Rad2Deg;
            float z = Mathf.Atan2(2f * (q.w * q.z + q.x * q.y), 1f - 2f * (q.x * q.x + q.z * q.z)) * Mathf.Rad2Deg;
            return new Vector3((x + 360f) % 360f, (y + 360f) % 360f, (z + 360f) % 360f);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// The size comes from sizeDelta alone because there are no anchors, while in Unity
        /// sizeDelta equals the size only when the anchors meet. With the defaults of 100 by 100
        /// and a 0.5 pivot, the rect starts at (-50, -50).
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }
}
