// Stand-in for the Unity engine: UnityEngine.Transform (hierarchy; local and world position, rotation and scale).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform node = this;
                while (!ReferenceEquals(node._parent, null))
                {
                    node = node._parent;
                }
                return node;
            }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(_parent, null) ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = ReferenceEquals(_parent, null) ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(_parent, null) ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = ReferenceEquals(_parent, null) ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            // Multiplies the local scales up the chain axis by axis and ignores rotation. Under a
            // rotated parent with non-uniform scale, this differs from Unity's lossyScale, which
            // takes the rotation into account.
            get { return ReferenceEquals(_parent, null) ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Vector3 eulerAngles
        {
            get { return ToEuler(rotation); }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return ToEuler(_localRotation); }
            set { _localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * new Vector3(0f, 0f, 1f); }
            set { rotation = LookRotation(value, new Vector3(0f, 1f, 0f)); }
        }

        public Vector3 right
        {
            // Read-only in this stub, while Unity's Transform.right can also be set to turn the
            // transform.
            get { return rotation * new Vector3(1f, 0f, 0f); }
        }

        public Vector3 up
        {
            get { return rotation * new Vector3(0f, 1f, 0f); }
            set { rotation = FromToRotation(new Vector3(0f, 1f, 0f), value); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = _localPosition + _localRotation * Vector3.Scale(_localScale, point);
            return ReferenceEquals(_parent, null) ? p : _parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = ReferenceEquals(_parent, null) ? point : _parent.InverseTransformPoint(point);
            Vector3 local = Quaternion.Inverse(_localRotation) * (p - _localPosition);
            return new Vector3(SafeDivide(local.x, _localScale.x), SafeDivide(local.y, _localScale.y), SafeDivide(local.z, _localScale.z));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(rotation) * direction;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(xAngle, yAngle, zAngle, Space.Self);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Quaternion delta = Quaternion.Euler(xAngle, yAngle, zAngle);
            if (relativeTo == Space.Self)
            {
                _localRotation = _localRotation * delta;
            }
            else
            {
                rotation = delta * rotation;
            }
        }

        public void LookAt(Transform target)
        {
            if (target != null)
            {
                LookAt(target.position);
            }
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.x * direction.x + direction.y * direction.y + direction.z * direction.z > 1e-12f)
            {
                rotation = LookRotation(direction, new Vector3(0f, 1f, 0f));
            }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, _parent))
            {
                return;
            }
            for (Transform node = parent; !ReferenceEquals(node, null); node = node._parent)
            {
                if (ReferenceEquals(node, this))
                {
                    Debug.LogError("SetParent: a transform can't become a child of itself or of its children");
                    return;
                }
            }
            GameObject go = gameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;

            SceneData scene = root.gameObject._scene;
            Detach();
            if (ReferenceEquals(parent, null))
            {
                SceneManager.AddRootTo(go, scene);
            }
            else
            {
                _parent = parent;
                parent._children.Add(this);
            }

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = ReferenceEquals(_parent, null) ? Vector3.one : _parent.lossyScale;
                _localScale = new Vector3(SafeDivide(worldScale.x, parentScale.x), SafeDivide(worldScale.y, parentScale.y), SafeDivide(worldScale.z, parentScale.z));
            }

            bool isActive = go.activeInHierarchy;
            if (wasActive != isActive && !go._isAsset)
            {
                EngineLoop.PropagateActivation(go, isActive);
            }
        }

        // Takes this transform out of its parent's children or its scene's roots.
        internal void Detach()
        {
            if (ReferenceEquals(_parent, null))
            {
                SceneManager.RemoveRoot(gameObject);
            }
            else
            {
                _parent._children.Remove(this);
                _parent = null;
            }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= _children.Count)
            {
                // Throws ArgumentOutOfRangeException, while Unity raises a UnityException with the
                // same message.
                throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
            }
            return _children[index];
        }

        public Transform Find(string n)
        {
            if (n == null)
            {
                return null;
            }
            Transform node = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in node._children)
                {
                    if (child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                node = next;
            }
            return node;
        }

        private List<Transform> Siblings()
        {
            return ReferenceEquals(_parent, null) ? SceneManager.RootListOf(gameObject) : _parent._children;
        }

        public int GetSiblingIndex()
        {
            List<Transform> siblings = Siblings();
            return siblings != null ? siblings.IndexOf(this) : 0;
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings();
            if (siblings == null)
            {
                return;
            }
            siblings.Remove(this);
            siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(_children).GetEnumerator();
        }

        // Moves the hierarchy links and pose of another transform onto this one (a Transform turned into a RectTransform).
        internal void TakeOver(Transform old)
        {
            _localPosition = old._localPosition;
            _localRotation = old._localRotation;
            _localScale = old._localScale;
            _parent = old._parent;
            if (!ReferenceEquals(_parent, null))
            {
                int index = _parent._children.IndexOf(old);
                _parent._children[index] = this;
            }
            else
            {
                SceneManager.ReplaceRootTransform(old, this);
            }
            foreach (Transform child in old._children)
            {
                child._parent = this;
                _children.Add(child);
            }
            old._children.Clear();
            old._parent = null;
        }

        private static float SafeDivide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        private static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        private static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        private static Vector3 Normalize(Vector3 v)
        {
            float length = (float)Math.Sqrt(Dot(v, v));
            return length > 1e-6f ? v / length : Vector3.zero;
        }

        // Euler angles in degrees for Unity's Z, X, Y order, each in [0, 360).
        internal static Vector3 ToEuler(Quaternion q)
        {
            const double deg = 180.0 / Math.PI;
            double sinX = 2.0 * (q.w * q.x - q.y * q.z);
            double x;
            double y;
            double z;
            if (Math.Abs(sinX) >= 0.99999)
            {
                x = Math.Sign(sinX) * Math.PI / 2.0;
                y = Math.Atan2(2.0 * (q.w * q.y - q.x * q.z), 1.0 - 2.0 * (q.y * q.y + q.z * q.z));
                z = 0.0;
            }
            else
            {
                x = Math.Asin(sinX);
                y = Math.Atan2(2.0 * (q.w * q.y + q.x * q.z), 1.0 - 2.0 * (q.x * q.x + q.y * q.y));
                z = Math.Atan2(2.0 * (q.w * q.z + q.x * q.y), 1.0 - 2.0 * (q.x * q.x + q.z * q.z));
            }
            return new Vector3(Wrap(x * deg), Wrap(y * deg), Wrap(z * deg));
        }

        private static float Wrap(double degrees)
        {
            double wrapped = degrees % 360.0;
            if (wrapped < 0.0)
            {
                wrapped += 360.0;
            }
            return wrapped >= 359.9999 ? 0f : (float)wrapped;
        }

        internal static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = Normalize(forward);
            if (Dot(f, f) == 0f)
            {
                return Quaternion.identity;
            }
            Vector3 r = Normalize(Cross(upwards, f));
            if (Dot(r, r) == 0f)
            {
                r = Normalize(Cross(new Vector3(0f, 0f, 1f), f));
                if (Dot(r, r) == 0f)
                {
                    r = new Vector3(1f, 0f, 0f);
                }
            }
            Vector3 u = Cross(f, r);
            return FromBasis(r, u, f);
        }

        private static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
        {
            float m00 = r.x, m01 = u.x, m02 = f.x;
            float m10 = r.y, m11 = u.y, m12 = f.y;
            float m20 = r.z, m21 = u.z, m22 = f.z;
            float trace = m00 + m11 + m22;
            if (trace > 0f)
            {
                float s = (float)Math.Sqrt(trace + 1f) * 2f;
                return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
            }
            if (m00 > m11 && m00 > m22)
            {
                float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
                return new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
            }
            if (m11 > m22)
            {
                float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
                return new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
            }
            float t = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
            return new Quaternion((m02 + m20) / t, (m12 + m21) / t, 0.25f * t, (m10 - m01) / t);
        }

        internal static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            Vector3 a = Normalize(from);
            Vector3 b = Normalize(to);
            float dot = Dot(a, b);
            if (dot >= 1f - 1e-6f)
            {
                return Quaternion.identity;
            }
            if (dot <= -1f + 1e-6f)
            {
                Vector3 axis = Normalize(Cross(new Vector3(1f, 0f, 0f), a));
                if (Dot(axis, axis) == 0f)
                {
                    axis = Normalize(Cross(new Vector3(0f, 1f, 0f), a));
                }
                return new Quaternion(axis.x, axis.y, axis.z, 0f);
            }
            Vector3 c = Cross(a, b);
            float w = 1f + dot;
            float n = (float)Math.Sqrt(c.x * c.x + c.y * c.y + c.z * c.z + w * w);
            return new Quaternion(c.x / n, c.y / n, c.z / n, w / n);
        }
    }
}
