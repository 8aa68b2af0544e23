// Stand-in for UnityEngine's Camera: an unrotated orthographic camera over the Screen, with screen/viewport/world conversions (engine stub; see README).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        internal static readonly List<Camera> all = new List<Camera>();

        public Camera() { all.Add(this); }

        // The first active, enabled camera tagged "MainCamera", else the first active enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                all.RemoveAll(c => c.destroyed);
                foreach (Camera c in all)
                {
                    if (!c.isActiveAndEnabled || c.destroyed) continue;
                    if (c.gameObject.tag == "MainCamera") return c;
                    first ??= c;
                }
                return first;
            }
        }

        public float orthographicSize { get; set; } = 5f;
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        float HalfHeight => orthographicSize;
        float HalfWidth => orthographicSize * aspect;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * HalfWidth, c.y + (p.y / Screen.height * 2 - 1) * HalfHeight, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / HalfWidth + 1) / 2 * Screen.width, ((p.y - c.y) / HalfHeight + 1) / 2 * Screen.height, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));

        // From the camera plane at that screen point, straight along the view (+z).
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
    }
}

namespace UnityEngine.EventSystems
{
    // The UI event system: a single one; a pointer is over UI when it is over a raycast-target UI Image (the Lean
    // Touch stand-in's rect test), and the one pointer serves every id.
    public partial class EventSystem
    {
        static readonly EventSystem instance = new EventSystem();
        public static EventSystem current => instance;
        public bool IsPointerOverGameObject(int pointerId) => Lean.Touch.GuiHit.IsOver(Input.mousePosition);
    }
}
