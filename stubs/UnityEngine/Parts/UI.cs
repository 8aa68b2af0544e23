// Stand-in for UnityEngine.UI's components and EventSystems.UIBehaviour (engine stub; see README).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components.</summary>
    public abstract partial class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    /// <summary>Something drawn on a canvas: only its colour is kept (DOFade/DOColor tween it).</summary>
    public abstract partial class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
    }

    public partial class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] bool m_PreserveAspect;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public bool preserveAspect { get => m_PreserveAspect; set => m_PreserveAspect = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public partial class Text : Graphic
    {
        [SerializeField] string m_Text = "";

        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public partial class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    public partial class Button : Selectable
    {
        [Serializable]
        public partial class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => m_OnClick ??= new ButtonClickedEvent();
            set => m_OnClick = value;
        }

        /// <summary>
        /// Host-facing: a click, as the pointer would give it. Invokes onClick when the button is
        /// enabled, on an active object and interactable; returns whether it did.
        /// </summary>
        public bool Press()
        {
            if (!enabled || !interactable || !Physics2D.ActiveInHierarchy(gameObject)) return false;
            onClick.Invoke();
            return true;
        }
    }

    public partial class Slider : Selectable
    {
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;

        /// <summary>
        /// This only clamps and stores the value. Unity's Slider also rounds when wholeNumbers is
        /// set and invokes onValueChanged when the value changes; neither happens here.
        /// </summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); }
    }

    public partial class CanvasScaler : UIBehaviour
    {
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] float m_MatchWidthOrHeight;

        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
        public float matchWidthOrHeight { get => m_MatchWidthOrHeight; set => m_MatchWidthOrHeight = value; }
    }
}
