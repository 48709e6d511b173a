// Stand-in for the Unity engine's UI graphics (UnityEngine.UI): Graphic, MaskableGraphic, Image, Text, VertexHelper; nothing is drawn, the values are held.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // The geometry a graphic would be drawn with.
    public class VertexHelper
    {
        private readonly List<Vector3> positions = new List<Vector3>();
        private readonly List<Color> colors = new List<Color>();
        private readonly List<int> indices = new List<int>();

        public int currentVertCount => positions.Count;

        public void Clear()
        {
            positions.Clear();
            colors.Clear();
            indices.Clear();
        }

        public void AddVert(Vector3 position, Color color)
        {
            positions.Add(position);
            colors.Add(color);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            indices.Add(idx0);
            indices.Add(idx1);
            indices.Add(idx2);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        /// <summary>
        /// Setting color here only stores it; Unity's Graphic also marks its vertices dirty when
        /// the colour changes.
        /// </summary>
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;

        // Nothing is drawn, so there is no mesh or material to rebuild.
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }

        // The graphic's rectangle in its colour, as two triangles.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = rectTransform.rect;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), color);
            vh.AddVert(new Vector3(r.xMin, r.yMax), color);
            vh.AddVert(new Vector3(r.xMax, r.yMax), color);
            vh.AddVert(new Vector3(r.xMax, r.yMin), color);
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    /// <summary>
    /// This MaskableGraphic adds nothing; Unity's also handles masking and clipping (maskable,
    /// stencil material, RectMask2D culling).
    /// </summary>
    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private Font m_Font;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font { get => m_Font; set => m_Font = value; }
    }
}
