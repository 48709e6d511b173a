using UnityEngine;
using UnityEngine.UI;

namespace HyperCasual.UI
{
    /// <summary>
    /// A Graphic to suppress UI rendering
    /// </summary>
    public class Panel : Graphic
    {
        public override void SetMaterialDirty() { }
        public override void SetVerticesDirty() { }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
