// Stand-in for the Unity engine's Renderer, MeshRenderer, SpriteRenderer and TrailRenderer (stubs/):
// they draw nothing but keep their materials, property block, sprite, colour and widths, and give
// world bounds from the mesh or sprite and the transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool isEnabled = true;
        Material[] materialSlots = new Material[0];
        // Materials this renderer copied for itself through material/materials.
        [NonSerialized] List<Material> ownMaterials = new List<Material>();
        // Unity does not serialize property blocks, so a copy made by Instantiate has none.
        [NonSerialized] MaterialPropertyBlock propertyBlock = new MaterialPropertyBlock();

        // Its own switch, not a Behaviour's.
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }

        public Material sharedMaterial
        {
            get { return materialSlots.Length > 0 ? materialSlots[0] : null; }
            set
            {
                if (materialSlots.Length == 0)
                {
                    materialSlots = new Material[1];
                }
                materialSlots[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])materialSlots.Clone(); }
            set { materialSlots = (Material[])value.Clone(); }
        }

        // Like Unity: the first access replaces the shared material with a copy owned by this renderer.
        public Material material
        {
            get
            {
                OwnSlot(0);
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < materialSlots.Length; i++)
                {
                    OwnSlot(i);
                }
                return sharedMaterials;
            }
            set { sharedMaterials = value; }
        }

        void OwnSlot(int i)
        {
            var shared = i < materialSlots.Length ? materialSlots[i] : null;
            if (shared != null && !ownMaterials.Contains(shared))
            {
                var copy = new Material(shared) { name = shared.name + " (Instance)" };
                materialSlots[i] = copy;
                ownMaterials.Add(copy);
            }
        }

        // The block's values are copied, as in Unity; null removes them.
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            propertyBlock = new MaterialPropertyBlock();
            if (properties != null)
            {
                foreach (var pair in properties.properties)
                {
                    propertyBlock.properties[pair.Key] = pair.Value;
                }
            }
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.Clear();
            foreach (var pair in propertyBlock.properties)
            {
                dest.properties[pair.Key] = pair.Value;
            }
        }

        // The local box of what is drawn (mesh or sprite), or false when there is none.
        internal virtual bool GetLocalBounds(out Bounds local)
        {
            local = default(Bounds);
            return false;
        }

        // World axis-aligned box around the local box's eight corners; with nothing to draw, an
        // empty box at the object's position.
        public Bounds bounds
        {
            get
            {
                if (!GetLocalBounds(out var local))
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Vector3 min = local.min, max = local.max;
                var box = new Bounds(transform.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    box.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
                }
                return box;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override bool GetLocalBounds(out Bounds local)
        {
            var filter = GetComponent<MeshFilter>();
            var mesh = filter != null ? filter.sharedMesh : null;
            local = mesh != null ? mesh.bounds : default(Bounds);
            return mesh != null;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }

        internal override bool GetLocalBounds(out Bounds local)
        {
            local = sprite != null ? sprite.bounds : default(Bounds);
            return sprite != null;
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        // No trail points are recorded (nothing is drawn), so there are none to remove.
        public void Clear() { }
    }
}
