// Stand-in for UnityEngine's Physics2D and RaycastHit2D (engine stub; see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial struct RaycastHit2D
    {
        Collider2D m_Collider;
        Vector2 m_Point;
        Vector2 m_Normal;
        float m_Distance;

        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance)
        {
            m_Collider = collider; m_Point = point; m_Normal = normal; m_Distance = distance;
        }

        public Collider2D collider => m_Collider;
        // The hit collider's body's transform when it has one (a child collider reports its body's object), as Unity does.
        public Transform transform => rigidbody != null ? rigidbody.transform : m_Collider != null ? m_Collider.transform : null;
        public Rigidbody2D rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
        public Vector2 point => m_Point;
        public Vector2 normal => m_Normal;
        public float distance => m_Distance;

        public static implicit operator bool(RaycastHit2D hit) => hit.m_Collider != null;
    }

    /// <summary>
    /// Plain 2D physics over collider boxes (see Collider2D.bounds). Queries see enabled colliders on
    /// active scene objects, triggers included, filtered by layer mask. Simulate (the engine's fixed
    /// step) moves bodies, pushes Dynamic bodies out of solid colliders and sends the contact messages.
    /// </summary>
    public static partial class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        static readonly bool[,] ignored = new bool[32, 32];
        static Dictionary<(int, int), (Collider2D a, Collider2D b)> triggerPairs = new();
        static Dictionary<(int, int), (Collider2D a, Collider2D b)> collisionPairs = new();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        /// <summary>Forgets contacts, layer rules and gravity (Host.Reset).</summary>
        internal static void ResetState()
        {
            Array.Clear(ignored);
            triggerPairs = new();
            collisionPairs = new();
            gravity = new Vector2(0f, -9.81f);
        }

        // ---- queries ----

        /// <summary>
        /// The first collider along the ray within distance. A zero direction or zero distance is a
        /// point test at origin. A collider containing the origin is hit at distance 0.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity,
                                          int layerMask = DefaultRaycastLayers)
        {
            bool pointTest = direction.sqrMagnitude < 1e-12f || distance <= 0f;
            Vector2 dir = pointTest ? Vector2.zero : direction.normalized;
            RaycastHit2D best = default;
            float bestT = float.PositiveInfinity;
            long bestRank = long.MinValue;
            foreach (var c in Colliders())
            {
                if (!InMask(c, layerMask)) continue;
                // Hits are tested against the collider's axis-aligned world box from bounds, so a
                // circle, polygon or rotated collider answers as its whole enclosing box; Unity
                // tests the collider's actual shape.
                Bounds b = c.bounds;
                float t;
                Vector2 normal;
                if (Contains(b, origin)) { t = 0f; normal = -dir; }
                else if (pointTest || !SegmentEnters(b, origin, dir, distance, out t, out normal)) continue;
                long rank = TopRank(c);
                if (t < bestT || (t == bestT && rank > bestRank))
                {
                    bestT = t;
                    bestRank = rank;
                    best = new RaycastHit2D(c, origin + dir * t, normal, t);
                }
            }
            return best;
        }

        /// <summary>
        /// Colliders a 3D ray passes through, each taken at its transform's z, nearest first (then
        /// higher sortingOrder, then newer); fills results and returns how many were written.
        /// </summary>
        public static int GetRayIntersectionNonAlloc(Ray ray, RaycastHit2D[] results, float distance = Mathf.Infinity,
                                                     int layerMask = DefaultRaycastLayers)
        {
            var hits = RayIntersections(ray, distance, layerMask);
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        static List<RaycastHit2D> RayIntersections(Ray ray, float distance, int layerMask)
        {
            var found = new List<(RaycastHit2D hit, long rank)>();
            Vector3 o = ray.origin, d = ray.direction;
            foreach (var c in Colliders())
            {
                if (!InMask(c, layerMask)) continue;
                float t;
                if (Math.Abs(d.z) < 1e-6f)
                {
                    if (!Contains(c.bounds, o)) continue;
                    t = 0f;
                }
                else
                {
                    t = (c.transform.position.z - o.z) / d.z;
                    if (t < 0f || t > distance) continue;
                }
                Vector3 p = o + d * t;
                if (!Contains(c.bounds, p)) continue;
                found.Add((new RaycastHit2D(c, p, -(Vector2)d, t), TopRank(c)));
            }
            found.Sort((x, y) => x.hit.distance != y.hit.distance ? x.hit.distance.CompareTo(y.hit.distance) : y.rank.CompareTo(x.rank));
            return found.ConvertAll(f => f.hit);
        }

        /// <summary>The pointer went down at a world point: OnMouseDown to the topmost collider there.</summary>
        internal static void SendMouseDown(Vector2 worldPoint)
        {
            Collider2D top = null;
            float topZ = 0f;
            long topRank = 0;
            foreach (var c in Colliders())
            {
                if (!InMask(c, DefaultRaycastLayers) || !Contains(c.bounds, worldPoint)) continue;
                float z = c.transform.position.z;
                long rank = TopRank(c);
                if (top == null || z < topZ || (z == topZ && rank > topRank)) { top = c; topZ = z; topRank = rank; }
            }
            if (top != null) top.gameObject.SendEngineMessage("OnMouseDown", null);
        }

        // ---- simulation ----

        /// <summary>
        /// One fixed step: bodies move (gravity, velocity, forces); Dynamic bodies are pushed out of
        /// solid colliders along the shallower axis; then OnTriggerEnter2D/Stay2D/Exit2D for overlapping
        /// pairs with a trigger and a non-Static body, and OnCollisionEnter2D when two solid colliders
        /// start touching and one has a Dynamic body. Layer pairs set by IgnoreLayerCollision never meet.
        /// </summary>
        internal static void Simulate(float dt)
        {
            var bodies = Object.FindObjectsOfType<Rigidbody2D>();
            foreach (var body in bodies)
                if (body != null && body.simulated && ActiveInHierarchy(body.gameObject)) body.Integrate(dt, gravity);

            var colliders = Colliders();
            foreach (var body in bodies)
                if (body != null && body.simulated && body.bodyType == RigidbodyType2D.Dynamic && ActiveInHierarchy(body.gameObject))
                    PushOut(body, colliders);

            var boxes = new Bounds[colliders.Count];
            var rigid = new Rigidbody2D[colliders.Count];
            for (int i = 0; i < colliders.Count; i++) { boxes[i] = colliders[i].bounds; rigid[i] = colliders[i].attachedRigidbody; }

            var nowTriggers = new Dictionary<(int, int), (Collider2D, Collider2D)>();
            var nowCollisions = new Dictionary<(int, int), (Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((rigid[i] != null && rigid[i] == rigid[j]) || Ignored(a, b)) continue;
                    var key = Key(a, b);
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (Moving(rigid[i]) || Moving(rigid[j]))
                            if (Overlap(boxes[i], boxes[j], 0f)) nowTriggers[key] = (a, b);
                    }
                    else if (IsDynamic(rigid[i]) || IsDynamic(rigid[j]))
                    {
                        if (Overlap(boxes[i], boxes[j], 0.01f)) nowCollisions[key] = (a, b);
                    }
                }

            var oldTriggers = triggerPairs;
            var oldCollisions = collisionPairs;
            triggerPairs = nowTriggers;
            collisionPairs = nowCollisions;

            foreach (var kv in oldTriggers)
                if (!nowTriggers.ContainsKey(kv.Key)) Pair(kv.Value.a, kv.Value.b, "OnTriggerExit2D", false);
            foreach (var kv in nowTriggers)
                Pair(kv.Value.Item1, kv.Value.Item2, oldTriggers.ContainsKey(kv.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D", false);
            // Solid contacts only ever get OnCollisionEnter2D here, and no Stay or Exit message is
            // sent, whereas Unity also sends OnCollisionStay2D on each step while the colliders
            // touch and OnCollisionExit2D when contact ends.
            foreach (var kv in nowCollisions)
                if (!oldCollisions.ContainsKey(kv.Key)) Pair(kv.Value.Item1, kv.Value.Item2, "OnCollisionEnter2D", true);
        }

        /// <summary>
        /// Separation here moves the body's transform straight out of each overlapping solid box
        /// along the axis of smaller overlap and calls StopAlong with that push, one collider pair
        /// at a time. Unity instead resolves contacts in its physics solver on the real collider
        /// shapes.
        /// </summary>
        static void PushOut(Rigidbody2D body, List<Collider2D> colliders)
        {
            foreach (var own in colliders)
            {
                if (own.isTrigger || own.attachedRigidbody != body) continue;
                foreach (var other in colliders)
                {
                    if (other == own || other.isTrigger || other.attachedRigidbody == body || Ignored(own, other)) continue;
                    Bounds a = own.bounds, b = other.bounds;
                    if (!Overlap(a, b, -1e-5f)) continue;
                    float right = b.max.x - a.min.x, left = a.max.x - b.min.x;
                    float up = b.max.y - a.min.y, down = a.max.y - b.min.y;
                    float dx = right < left ? right : -left;
                    float dy = up < down ? up : -down;
                    Vector2 push = Math.Abs(dy) <= Math.Abs(dx) ? new Vector2(0f, dy) : new Vector2(dx, 0f);
                    body.transform.position += (Vector3)push;
                    body.StopAlong(push);
                }
            }
        }

        static void Pair(Collider2D a, Collider2D b, string message, bool collision)
        {
            bool aLive = IsLive(a), bLive = IsLive(b);
            bool exit = message.EndsWith("Exit2D");
            if (!exit && !(aLive && bLive)) return;
            if (aLive) Send(a, message, collision ? new Collision2D(a, b) : (object)b);
            if (IsLive(b) && (exit || IsLive(a))) Send(b, message, collision ? new Collision2D(b, a) : (object)a);
        }

        /// <summary>Messages go to the collider's object and, if elsewhere, its body's object.</summary>
        static void Send(Collider2D self, string message, object arg)
        {
            GameObject go = self.gameObject;
            var body = self.attachedRigidbody;
            go.SendEngineMessage(message, arg);
            if (body != null && body.gameObject != go && IsLive(self)) body.gameObject.SendEngineMessage(message, arg);
        }

        // ---- helpers ----

        /// <summary>Enabled colliders on active scene objects.</summary>
        static List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
                if (IsLive(c)) list.Add(c);
            return list;
        }

        static bool IsLive(Collider2D c) => c != null && c.enabled && ActiveInHierarchy(c.gameObject);

        internal static bool ActiveInHierarchy(GameObject go)
        {
            if (go == null) return false;
            for (Transform t = go.transform; t != null; t = t.parent)
                if (!t.gameObject.activeSelf) return false;
            return true;
        }

        static bool InMask(Collider2D c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;
        static bool Ignored(Collider2D a, Collider2D b) => ignored[a.gameObject.layer, b.gameObject.layer];
        static bool Moving(Rigidbody2D r) => r != null && r.simulated && r.bodyType != RigidbodyType2D.Static;
        static bool IsDynamic(Rigidbody2D r) => r != null && r.simulated && r.bodyType == RigidbodyType2D.Dynamic;

        static (int, int) Key(Collider2D a, Collider2D b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        /// <summary>Ordering among equally near hits: higher sortingOrder, then the newer object.</summary>
        static long TopRank(Collider2D c)
        {
            var r = c.GetComponent<Renderer>();
            return (long)(r != null ? r.sortingOrder : 0) * int.MaxValue + c.GetInstanceID();
        }

        internal static bool Contains(Bounds b, Vector2 p)
        {
            Vector3 lo = b.min, hi = b.max;
            return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y;
        }

        /// <summary>2D box overlap; tolerance &gt; 0 also counts boxes that nearly touch.</summary>
        static bool Overlap(Bounds a, Bounds b, float tolerance)
        {
            Vector3 alo = a.min, ahi = a.max, blo = b.min, bhi = b.max;
            return alo.x <= bhi.x + tolerance && blo.x <= ahi.x + tolerance && alo.y <= bhi.y + tolerance && blo.y <= ahi.y + tolerance;
        }

        /// <summary>Where a ray from outside first enters the box within maxDistance (slab test).</summary>
        static bool SegmentEnters(Bounds b, Vector2 o, Vector2 d, float maxDistance, out float t, out Vector2 normal)
        {
            Vector3 lo = b.min, hi = b.max;
            float tMin = 0f, tMax = maxDistance;
            normal = Vector2.zero;
            t = 0f;
            for (int axis = 0; axis < 2; axis++)
            {
                float origin = axis == 0 ? o.x : o.y, dir = axis == 0 ? d.x : d.y;
                float min = axis == 0 ? lo.x : lo.y, max = axis == 0 ? hi.x : hi.y;
                if (Math.Abs(dir) < 1e-9f)
                {
                    if (origin < min || origin > max) return false;
                    continue;
                }
                float t1 = (min - origin) / dir, t2 = (max - origin) / dir;
                float sign = -1f;
                if (t1 > t2) { (t1, t2) = (t2, t1); sign = 1f; }
                if (t1 > tMin)
                {
                    tMin = t1;
                    normal = axis == 0 ? new Vector2(sign, 0f) : new Vector2(0f, sign);
                }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            t = tMin;
            return true;
        }
    }
}
