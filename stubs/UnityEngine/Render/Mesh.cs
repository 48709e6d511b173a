// Stand-in for the Unity engine's Mesh and MeshFilter (stubs/): vertex, triangle, uv and normal
// arrays with bounds computed from the vertices; nothing is drawn.
using System;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] vertexArray = new Vector3[0];
        int[] triangleArray = new int[0];
        Vector2[] uvArray = new Vector2[0];
        Vector3[] normalArray = new Vector3[0];

        public Mesh() { }

        // The getters hand out copies and the setters keep copies, as Unity's do.
        public Vector3[] vertices
        {
            get { return (Vector3[])vertexArray.Clone(); }
            set
            {
                vertexArray = (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public int[] triangles
        {
            get { return (int[])triangleArray.Clone(); }
            set
            {
                triangleArray = (int[])value.Clone();
                RecalculateBounds();
            }
        }

        public Vector2[] uv { get { return (Vector2[])uvArray.Clone(); } set { uvArray = (Vector2[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])normalArray.Clone(); } set { normalArray = (Vector3[])value.Clone(); } }

        public int vertexCount { get { return vertexArray.Length; } }

        public Bounds bounds { get; set; }

        public void Clear()
        {
            vertexArray = new Vector3[0];
            triangleArray = new int[0];
            uvArray = new Vector2[0];
            normalArray = new Vector3[0];
            bounds = default(Bounds);
        }

        public void RecalculateBounds()
        {
            if (vertexArray.Length == 0)
            {
                bounds = default(Bounds);
                return;
            }
            var box = new Bounds(vertexArray[0], Vector3.zero);
            foreach (var v in vertexArray)
            {
                box.Encapsulate(v);
            }
            bounds = box;
        }

        // Each vertex gets the normalized sum of the (area-weighted) normals of its triangles.
        public void RecalculateNormals()
        {
            var sums = new Vector3[vertexArray.Length];
            for (int i = 0; i + 2 < triangleArray.Length; i += 3)
            {
                int a = triangleArray[i], b = triangleArray[i + 1], c = triangleArray[i + 2];
                var face = Vector3.Cross(vertexArray[b] - vertexArray[a], vertexArray[c] - vertexArray[a]);
                sums[a] += face;
                sums[b] += face;
                sums[c] += face;
            }
            for (int i = 0; i < sums.Length; i++)
            {
                sums[i] = sums[i].normalized;
            }
            normalArray = sums;
        }

        // Tangents only feed shading, which this stand-in does not do, so none are kept.
        public void RecalculateTangents() { }

        internal Mesh Copy()
        {
            return new Mesh
            {
                name = name + " Instance",
                vertexArray = vertexArray,
                triangleArray = triangleArray,
                uvArray = uvArray,
                normalArray = normalArray,
                bounds = bounds
            };
        }
    }

    public sealed class MeshFilter : Component
    {
        [NonSerialized] bool ownsMesh;
        Mesh meshAsset;

        public Mesh sharedMesh
        {
            get { return meshAsset; }
            set { meshAsset = value; ownsMesh = false; }
        }

        // Like Unity: the first access copies the shared mesh so that changes stay on this object.
        public Mesh mesh
        {
            get
            {
                if (meshAsset != null && !ownsMesh)
                {
                    meshAsset = meshAsset.Copy();
                    ownsMesh = true;
                }
                return meshAsset;
            }
            set { sharedMesh = value; }
        }
    }
}
