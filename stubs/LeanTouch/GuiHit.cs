// Stand-in for the UI raycast behind Lean Touch's LeanFinger.IsOverGui (no EventSystem): a screen-rect test of UI Images.
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Lean.Touch
{
    /// <summary>
    /// A canvas covers the screen (screen-space overlay), scaled by its CanvasScaler as Unity's
    /// "scale with screen size" mode does. A rect is placed in its parent's rect by anchorMin/Max
    /// and offsetMin/Max (canvas units). Rotation and local scale of UI objects are ignored.
    /// </summary>
    internal static class GuiHit
    {
        internal static bool IsOver(Vector2 screen)
        {
            foreach (Image image in Object.FindObjectsOfType<Image>())
            {
                if (!image.enabled || !image.raycastTarget) continue;
                Canvas canvas = image.GetComponentInParent<Canvas>();
                if (canvas == null || !canvas.enabled) continue;
                if (ScreenRect(image.transform, canvas, out Vector2 min, out Vector2 max)
                    && screen.x >= min.x && screen.x <= max.x && screen.y >= min.y && screen.y <= max.y)
                    return true;
            }
            return false;
        }

        private static bool ScreenRect(Transform t, Canvas canvas, out Vector2 min, out Vector2 max)
        {
            min = Vector2.zero;
            max = new Vector2(Screen.width, Screen.height);
            if (t == null || t == canvas.transform) return true;
            RectTransform rect = t as RectTransform;
            if (rect == null || !ScreenRect(t.parent, canvas, out Vector2 pMin, out Vector2 pMax)) return false;
            float scale = CanvasScale(canvas);
            Vector2 size = pMax - pMin;
            min = new Vector2(pMin.x + size.x * rect.anchorMin.x + rect.offsetMin.x * scale,
                              pMin.y + size.y * rect.anchorMin.y + rect.offsetMin.y * scale);
            max = new Vector2(pMin.x + size.x * rect.anchorMax.x + rect.offsetMax.x * scale,
                              pMin.y + size.y * rect.anchorMax.y + rect.offsetMax.y * scale);
            return true;
        }

        private static float CanvasScale(Canvas canvas)
        {
            CanvasScaler scaler = canvas.GetComponent<CanvasScaler>();
            if (scaler == null) return 1f;
            Vector2 reference = scaler.referenceResolution;
            if (reference.x <= 0f || reference.y <= 0f) return 1f;
            double logW = Math.Log(Screen.width / reference.x, 2);
            double logH = Math.Log(Screen.height / reference.y, 2);
            return (float)Math.Pow(2, logW + (logH - logW) * scaler.matchWidthOrHeight);
        }
    }
}
