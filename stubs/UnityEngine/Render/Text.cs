// Stand-in for the Unity engine's TextMesh and Font (stubs/): a world text's string, size and colour,
// and a named font; nothing is drawn.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Font : Object
    {
        public Font() { }

        public Font(string name) { this.name = name; }
    }
}
