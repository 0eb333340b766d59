// Stand-in for Unity's engine (UnityEngine): Transform. World values follow the parent chain
// (translation, rotation, scale); setting the parent keeps the world values, as Unity does.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [System.NonSerialized] internal Transform m_parent;
        [System.NonSerialized] internal List<Transform> m_l_children = new List<Transform>();
        Vector3 m_v_local_pos = Vector3.zero;
        Quaternion m_q_local_rot = Quaternion.identity;
        Vector3 m_v_local_scale = Vector3.one;

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_parent)) return;
            Vector3 v_pos = position;
            Quaternion q_rot = rotation;
            Vector3 v_scale = lossyScale;
            bool b_was = gameObject.activeInHierarchy;

            if (!ReferenceEquals(m_parent, null)) m_parent.m_l_children.Remove(this);
            m_parent = p;
            if (!ReferenceEquals(p, null)) p.m_l_children.Add(this);

            if (worldPositionStays)
            {
                position = v_pos;
                rotation = q_rot;
                Vector3 v_ps = ReferenceEquals(p, null) ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(v_scale.x, v_ps.x), Div(v_scale.y, v_ps.y), Div(v_scale.z, v_ps.z));
            }
            if (b_was != gameObject.activeInHierarchy && !gameObject.m_b_asset) Engine.Activate(gameObject, !b_was);
        }

        static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public Vector3 localPosition
        {
            get { return m_v_local_pos; }
            set { m_v_local_pos = value; }
        }

        public Quaternion localRotation
        {
            get { return m_q_local_rot; }
            set { m_q_local_rot = value; }
        }

        public Vector3 localScale
        {
            get { return m_v_local_scale; }
            set { m_v_local_scale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_q_local_rot.eulerAngles; }
            set { m_q_local_rot = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return ReferenceEquals(m_parent, null) ? m_v_local_scale : Vector3.Scale(m_parent.lossyScale, m_v_local_scale); }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(m_parent, null) ? m_v_local_pos : m_parent.TransformPoint(m_v_local_pos); }
            set { m_v_local_pos = ReferenceEquals(m_parent, null) ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(m_parent, null) ? m_q_local_rot : m_parent.rotation * m_q_local_rot; }
            set { m_q_local_rot = ReferenceEquals(m_parent, null) ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 v)
        {
            return position + rotation * Vector3.Scale(lossyScale, v);
        }

        public Vector3 InverseTransformPoint(Vector3 v)
        {
            Vector3 v_local = Quaternion.Inverse(rotation) * (v - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(v_local.x, s.x), Div(v_local.y, s.y), Div(v_local.z, s.z));
        }

        /// <summary>Degrees about the local axes.</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            m_q_local_rot = m_q_local_rot * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        /// <summary>Moves along the local axes.</summary>
        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public int childCount { get { return m_l_children.Count; } }

        public Transform GetChild(int index)
        {
            return m_l_children[index];
        }

        /// <summary>A direct child by name, or a path "a/b" of them.</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.m_l_children)
                {
                    if (!c.m_b_destroyed && c.name == part) { found = c; break; }
                }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public IEnumerator GetEnumerator()
        {
            return m_l_children.FindAll(c => !c.m_b_destroyed).GetEnumerator();
        }
    }
}
