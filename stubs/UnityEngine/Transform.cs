// Stand-in for UnityEngine.Transform: parent/children hierarchy with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Transform : Component, IEnumerable
    {
        /// <summary>
        /// Keeps each transform's local position, rotation and scale plus a parent link and an
        /// ordered child list, and works out world values on each read by walking up the parents.
        /// </summary>
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = go.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                // the world position, rotation and scale stay as they were
                rotation = wr;
                position = wp;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
            }
            bool now = go.activeInHierarchy;
            if (was != now) go.PropagateActive(now);
        }
        internal void SetParentRaw(Transform p)
        {
            if (_parent != null) _parent.children.Remove(this);
            _parent = p;
            if (p != null) p.children.Add(this);
        }
        internal void CopyLocal(Transform t) { localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale; }

        public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// A root transform always gives 0 in this stub, unlike Unity, which gives its place among
        /// the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() { return _parent == null ? 0 : _parent.children.IndexOf(this); }
        /// <summary>
        /// On a root transform this does nothing in this stub, unlike Unity, which moves it among
        /// the scene's root objects; the same holds for SetAsFirstSibling.
        /// </summary>
        public void SetAsLastSibling() { if (_parent != null) { _parent.children.Remove(this); _parent.children.Add(this); } }
        public void SetAsFirstSibling() { if (_parent != null) { _parent.children.Remove(this); _parent.children.Insert(0, this); } }
        public void DetachChildren() { foreach (Transform c in children.ToArray()) c.parent = null; }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t._parent) if (t == p) return true; return false; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        /// <summary>Finds a child by name, or by a path of names separated by '/'.</summary>
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                cur = cur.children.FirstOrDefault(c => !c.destroyed && c.name == part);
                if (cur == null) return null;
            }
            return cur;
        }
        public Transform FindChild(string n) { return Find(n); }

        internal IEnumerable<Transform> Descendants()
        {
            yield return this;
            foreach (Transform c in children.ToArray())
                foreach (Transform d in c.Descendants()) yield return d;
        }

        public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return _parent == null ? local : _parent.localToWorldMatrix * local;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public void Translate(Vector3 d) { localPosition += localRotation * d; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Translate(Vector3 d, Space s) { if (s == Space.World) position += d; else Translate(d); }
        public void Rotate(Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 euler, Space s) { if (s == Space.World) rotation = Quaternion.Euler(euler) * rotation; else Rotate(euler); }
        public void LookAt(Vector3 target) { rotation = Quaternion.LookRotation(target - position); }
        public void LookAt(Transform target) { LookAt(target.position); }
    }
}
