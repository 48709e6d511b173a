// Stand-in for the Unity engine's Material, Shader and MaterialPropertyBlock (stubs/): named property
// tables ("_Color" is color, "_MainTex" is mainTexture); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        Shader() { }

        // One shader object per name, made the first time it is asked for.
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out var shader))
            {
                shader = new Shader { name = name };
                shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        // A material is an asset: Instantiate keeps the same reference, so this table is never copied
        // by it; only the Material(Material) constructor copies it.
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Shader shader { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
            properties["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetColor(string name, Color value) { properties[name] = value; }
        public Color GetColor(string name) { return properties.TryGetValue(name, out var v) && v is Color c ? c : default(Color); }

        public void SetTexture(string name, Texture value) { properties[name] = value; }
        public Texture GetTexture(string name) { return properties.TryGetValue(name, out var v) ? v as Texture : null; }
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public void SetTexture(string name, Texture value) { properties[name] = value; }
        public Texture GetTexture(string name) { return properties.TryGetValue(name, out var v) ? v as Texture : null; }

        public void Clear() { properties.Clear(); }
    }
}
