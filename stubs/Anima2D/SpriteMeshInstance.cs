// Stand-in for Anima2D's SpriteMeshInstance and SpriteMesh: the skinned-sprite renderer's sorting and colour, and its mesh asset's sprite.
using UnityEngine;

namespace Anima2D
{
    /// <summary>
    /// Builders set the serialized fields with Host's Set: m_SpriteMesh, m_Color, m_SortingOrder,
    /// m_SortingLayerName. Nothing is drawn.
    /// </summary>
    public partial class SpriteMeshInstance : MonoBehaviour
    {
        [SerializeField] private SpriteMesh m_SpriteMesh;
        [SerializeField] private Color m_Color = new Color(1f, 1f, 1f, 1f);
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private string m_SortingLayerName = "Default";

        public SpriteMesh spriteMesh => m_SpriteMesh;

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public int sortingOrder
        {
            get => m_SortingOrder;
            set => m_SortingOrder = value;
        }

        public string sortingLayerName
        {
            get => m_SortingLayerName;
            set => m_SortingLayerName = value;
        }
    }

    /// <summary>The mesh asset; builders set m_Sprite with Host's Set.</summary>
    public partial class SpriteMesh : ScriptableObject
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite => m_Sprite;
    }
}
