// Stand-in for TextMesh Pro's UI text (TMPro.TextMeshProUGUI): the string is held, nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : MaskableGraphic
    {
        [SerializeField] private string m_text = "";

        public string text { get => m_text; set => m_text = value ?? ""; }
    }
}
