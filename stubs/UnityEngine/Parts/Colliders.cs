// Stand-in for UnityEngine's 2D colliders, Rigidbody2D and Collision2D (engine stub; see README).
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public enum ForceMode2D { Force = 0, Impulse = 1 }

    /// <summary>
    /// A 2D collider. Shapes are tested as their world axis-aligned box (`bounds`). Without a shape of
    /// its own a collider takes its object's renderer bounds.
    /// </summary>
    public abstract partial class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }

        /// <summary>The Rigidbody2D on this object or the nearest parent, if any.</summary>
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        public Bounds bounds
        {
            get
            {
                Bounds? local = LocalShape();
                if (local != null) return Renderer.TransformBox(transform, local.Value);
                var renderer = GetComponent<Renderer>();
                return renderer != null ? renderer.bounds : new Bounds(transform.position, Vector3.zero);
            }
        }

        /// <summary>Local box of the collider's own shape, or null to use the renderer's.</summary>
        internal virtual Bounds? LocalShape() => null;
    }

    public partial class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size { get => m_Size; set => m_Size = value; }

        internal override Bounds? LocalShape() => new Bounds(offset, m_Size);
    }

    /// <summary>Tested as the box around its points (local space); without points, by renderer bounds.</summary>
    public partial class PolygonCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points;

        public Vector2[] points { get => m_Points; set => m_Points = value; }

        internal override Bounds? LocalShape()
        {
            if (m_Points == null || m_Points.Length == 0) return null;
            var corners = new Vector3[m_Points.Length];
            for (int i = 0; i < corners.Length; i++) corners[i] = m_Points[i] + offset;
            return Bounds.Around(corners);
        }
    }

    /// <summary>
    /// A body moved by Physics2D.Simulate: Dynamic falls with gravity and is pushed out of solid
    /// colliders; Kinematic moves by its velocity only; Static stays.
    /// </summary>
    public partial class Rigidbody2D : Component
    {
        [SerializeField] RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] float m_GravityScale = 1f;
        [SerializeField] float m_Mass = 1f;
        [SerializeField] bool m_Simulated = true;
        Vector2 m_Velocity;
        Vector2 m_Force;

        public RigidbodyType2D bodyType
        {
            get => m_BodyType;
            set { m_BodyType = value; if (value == RigidbodyType2D.Static) m_Velocity = Vector2.zero; }
        }

        public Vector2 velocity { get => m_Velocity; set => m_Velocity = m_BodyType == RigidbodyType2D.Static ? Vector2.zero : value; }
        public float gravityScale { get => m_GravityScale; set => m_GravityScale = value; }
        public bool simulated { get => m_Simulated; set => m_Simulated = value; }
        public Vector2 position => transform.position;

        public void WakeUp() { }

        /// <summary>Impulse changes velocity now; Force is applied over the next physics step.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) m_Velocity += force / m_Mass;
            else m_Force += force;
        }

        /// <summary>One physics step of this body's own motion (collisions are Physics2D's).</summary>
        internal void Integrate(float dt, Vector2 gravity)
        {
            if (m_BodyType == RigidbodyType2D.Static) { m_Velocity = Vector2.zero; m_Force = Vector2.zero; return; }
            if (m_BodyType == RigidbodyType2D.Dynamic)
                m_Velocity += (gravity * m_GravityScale + m_Force / m_Mass) * dt;
            m_Force = Vector2.zero;
            if (m_Velocity.x != 0f || m_Velocity.y != 0f)
                transform.position += (Vector3)(m_Velocity * dt);
        }

        internal void StopAlong(Vector2 pushDirection)
        {
            // pushDirection points out of what was hit; velocity into it is removed.
            if (pushDirection.x * m_Velocity.x < 0f) m_Velocity.x = 0f;
            if (pushDirection.y * m_Velocity.y < 0f) m_Velocity.y = 0f;
        }
    }

    /// <summary>What OnCollisionEnter2D receives: the other collider and its object.</summary>
    public partial class Collision2D
    {
        internal Collision2D(Collider2D self, Collider2D other)
        {
            otherCollider = self;
            collider = other;
        }

        public Collider2D collider { get; }
        public Collider2D otherCollider { get; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
    }
}
