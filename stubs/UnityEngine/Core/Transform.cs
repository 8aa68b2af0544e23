// Stand-in for UnityEngine's Transform and RectTransform: hierarchy, local and world position, rotation, scale (engine stub; see README).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? localRot : parentT.rotation * localRot;
            set => localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPos + localRot * Vector3.Scale(localScl, p);
            return parentT == null ? inParent : parentT.TransformPoint(inParent);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentT == null ? p : parentT.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(localRot) * (inParent - localPos), localScl);
        }

        // Moves along the object's own axes.
        public void Translate(Vector3 translation) => position = position + rotation * translation;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(Vector3 eulers) => localRot = localRot * Quaternion.Euler(eulers);

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p is null || p.destroyed) p = null;
            if (p == parentT) return;
            for (Transform a = p; a != null; a = a.parentT)
                if (a == this) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = p == null ? scale : Divide(scale, p.lossyScale);
            }
            if (p != null && p.gameObject.isAsset && !gameObject.isAsset) Engine.MakeAsset(gameObject);
            if (wasActive != gameObject.activeInHierarchy) Engine.Refresh(gameObject);
        }

        static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        // Used when a RectTransform replaces this Transform on the same object.
        internal void TakeOver(Transform old)
        {
            localPos = old.localPos; localRot = old.localRot; localScl = old.localScl;
            parentT = old.parentT;
            if (parentT != null) parentT.children[parentT.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform c in children) c.parentT = this;
            old.children.Clear();
            old.parentT = null;
        }

        internal virtual void CopyFrom(Transform src)
        {
            localPos = src.localPos; localRot = src.localRot; localScl = src.localScl;
        }

        // Appends a child keeping its local values (used while copying a tree).
        internal void AttachChild(Transform child)
        {
            child.parentT = this;
            children.Add(child);
        }
    }

    // UI transform: anchors, pivot, size and anchored position kept as data (no layout pass).
    public partial class RectTransform : Transform
    {
        Vector2 anchorMinV = new Vector2(0.5f, 0.5f), anchorMaxV = new Vector2(0.5f, 0.5f);
        Vector2 pivotV = new Vector2(0.5f, 0.5f), anchoredPos = new Vector2(0, 0), size = new Vector2(100, 100);

        internal RectTransform() { }

        public Vector2 anchorMin { get => anchorMinV; set => anchorMinV = value; }
        public Vector2 anchorMax { get => anchorMaxV; set => anchorMaxV = value; }
        public Vector2 pivot { get => pivotV; set => pivotV = value; }
        /// <summary>
        /// Kept apart from localPosition here, so setting one leaves the other as it was, while in
        /// Unity they move together.
        /// </summary>
        public Vector2 anchoredPosition { get => anchoredPos; set => anchoredPos = value; }
        public Vector2 sizeDelta { get => size; set => size = value; }

        // offsetMin = anchoredPosition - sizeDelta * pivot; offsetMax = anchoredPosition + sizeDelta * (1 - pivot).
        public Vector2 offsetMin
        {
            get => new Vector2(anchoredPos.x - size.x * pivotV.x, anchoredPos.y - size.y * pivotV.y);
            set
            {
                Vector2 old = offsetMin;
                float dx = value.x - old.x, dy = value.y - old.y;
                size = new Vector2(size.x - dx, size.y - dy);
                anchoredPos = new Vector2(anchoredPos.x + dx * (1 - pivotV.x), anchoredPos.y + dy * (1 - pivotV.y));
            }
        }
        public Vector2 offsetMax
        {
            get => new Vector2(anchoredPos.x + size.x * (1 - pivotV.x), anchoredPos.y + size.y * (1 - pivotV.y));
            set
            {
                Vector2 old = offsetMax;
                float dx = value.x - old.x, dy = value.y - old.y;
                size = new Vector2(size.x + dx, size.y + dy);
                anchoredPos = new Vector2(anchoredPos.x + dx * pivotV.x, anchoredPos.y + dy * pivotV.y);
            }
        }

        internal override void CopyFrom(Transform src)
        {
            base.CopyFrom(src);
            if (src is RectTransform r)
            {
                anchorMinV = r.anchorMinV; anchorMaxV = r.anchorMaxV; pivotV = r.pivotV;
                anchoredPos = r.anchoredPos; size = r.size;
            }
        }
    }
}
