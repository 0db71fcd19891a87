// Stand-in for Unity's UnityEngine.Transform: position, rotation and scale in a parent/child hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] internal Transform up_;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>Setting it keeps the world position, as Unity's does.</summary>
        public Transform parent
        {
            get => up_;
            set => SetParent(value, true);
        }

        public Transform root => up_ == null ? this : up_.root;

        public Vector3 position
        {
            get => up_ == null ? localPosition : up_.TransformPoint(localPosition);
            set => localPosition = up_ == null ? value : up_.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => up_ == null ? localRotation : up_.rotation * localRotation;
            set => localRotation = up_ == null ? value : Quaternion.Inverse(up_.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// Unlike Unity, where lossyScale also accounts for parent rotation, this stub multiplies
        /// the local scales component by component. Under a rotated parent with non-uniform scale,
        /// the result can differ from Unity's.
        /// </summary>
        public Vector3 lossyScale => up_ == null ? localScale : Vector3.Scale(up_.lossyScale, localScale);
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            var q = localPosition + localRotation * Vector3.Scale(localScale, p);
            return up_ == null ? q : up_.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = Quaternion.Inverse(localRotation) * ((up_ == null ? p : up_.InverseTransformPoint(p)) - localPosition);
            return Vector3.Scale(q, Inverse(localScale));
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        static float Inv(float f) => f == 0f ? 0f : 1f / f;
        static Vector3 Inverse(Vector3 s) => new Vector3(Inv(s.x), Inv(s.y), Inv(s.z));

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>With worldPositionStays the world position, rotation and scale are kept.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == up_)
            {
                return;
            }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = go.activeInHierarchy;
            up_?.children.Remove(this);
            up_ = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = p == null ? scale : Vector3.Scale(scale, Inverse(p.lossyScale));
            }
            if (was != go.activeInHierarchy)
            {
                Runtime.Activate(go, !was);
            }
        }

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation) => position += TransformDirection(translation);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
    }
}
