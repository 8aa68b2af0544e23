// Stand-in for UnityEngine's renderers, Sprite, Texture2D, Mesh, ParticleSystem, Canvas and Gizmos (engine stub; see README).
using System;

namespace UnityEngine
{
    /// <summary>Draws nothing; keeps sorting data and answers world bounds.</summary>
    public partial class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] int m_SortingOrder;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value ?? "Default"; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }

        /// <summary>World-space box: the local box's corners through the transform.</summary>
        public Bounds bounds => WorldBounds(LocalBounds());

        /// <summary>Local-space box of what is drawn; a point at the pivot when nothing is.</summary>
        internal virtual Bounds? LocalBounds() => null;

        internal Bounds WorldBounds(Bounds? local)
        {
            if (local == null) return new Bounds(transform.position, Vector3.zero);
            return TransformBox(transform, local.Value);
        }

        internal static Bounds TransformBox(Transform t, Bounds local)
        {
            Vector3 lo = local.min, hi = local.max;
            var corners = new Vector3[4];
            corners[0] = t.TransformPoint(new Vector3(lo.x, lo.y, lo.z));
            corners[1] = t.TransformPoint(new Vector3(hi.x, lo.y, lo.z));
            corners[2] = t.TransformPoint(new Vector3(lo.x, hi.y, hi.z));
            corners[3] = t.TransformPoint(new Vector3(hi.x, hi.y, hi.z));
            return Bounds.Around(corners);
        }
    }

    public partial class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }

        internal override Bounds? LocalBounds() => m_Sprite != null ? m_Sprite.bounds : (Bounds?)null;
    }

    public partial class MeshRenderer : Renderer
    {
        internal override Bounds? LocalBounds()
        {
            var filter = GetComponent<MeshFilter>();
            return filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : (Bounds?)null;
        }
    }

    public partial class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;

        public Mesh mesh { get => m_Mesh; set => m_Mesh = value; }
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
    }

    public partial class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Bounds m_Bounds;

        public Mesh() { }

        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set { m_Vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); RecalculateBounds(); } }
        public int[] triangles { get; set; }
        public Vector2[] uv { get; set; }
        public Bounds bounds { get => m_Bounds; set => m_Bounds = value; }

        public void RecalculateNormals() { }
        public void RecalculateBounds() { m_Bounds = Bounds.Around(m_Vertices); }
    }

    /// <summary>
    /// Placeholder art: a pixel rectangle of a texture, a pivot and pixels per unit; no pixels.
    /// Builders make one with <c>Sprite.Blank(name, width, height[, pixelsPerUnit])</c> or
    /// <c>Sprite.Create(texture, rect, pivot[, pixelsPerUnit])</c>.
    /// </summary>
    public partial class Sprite : Object
    {
        Texture2D m_Texture;
        Rect m_Rect;
        Vector2 m_Pivot;          // in pixels from the rect's lower left corner, as Unity reports it
        float m_PixelsPerUnit = 100f;

        protected Sprite() { }

        /// <summary>pivot is normalized: (0.5, 0.5) is the centre, (0, 0) the lower left corner.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            var s = new Sprite
            {
                m_Texture = texture,
                m_Rect = rect,
                m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                m_PixelsPerUnit = pixelsPerUnit > 0f ? pixelsPerUnit : 100f,
            };
            s.name = texture != null ? texture.name : "Sprite";
            return s;
        }

        /// <summary>A blank width x height pixel sprite, pivot at its centre (builders' placeholder art).</summary>
        public static Sprite Blank(string name, int width, int height, float pixelsPerUnit = 100f)
        {
            var texture = new Texture2D(width, height) { name = name };
            var s = Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), pixelsPerUnit);
            s.name = name;
            return s;
        }

        public Texture2D texture => m_Texture;
        public Rect rect => m_Rect;
        public Vector2 pivot => m_Pivot;
        public float pixelsPerUnit => m_PixelsPerUnit;

        /// <summary>Local box in world units around the pivot.</summary>
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f);
                var center = new Vector3((m_Rect.width / 2f - m_Pivot.x) / m_PixelsPerUnit,
                                         (m_Rect.height / 2f - m_Pivot.y) / m_PixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }

    /// <summary>A texture's size only (no pixels).</summary>
    public partial class Texture2D : Object
    {
        int m_Width;
        int m_Height;

        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }

        public int width => m_Width;
        public int height => m_Height;
    }

    /// <summary>Emits nothing; scripts only move and toggle its object.</summary>
    public partial class ParticleSystem : Component { }

    /// <summary>A UI root; drawing is not simulated.</summary>
    public partial class Canvas : Behaviour { }

    /// <summary>Editor drawing helpers: no-ops.</summary>
    public static partial class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
