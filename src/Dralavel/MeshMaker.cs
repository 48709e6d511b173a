/*
 * Builds a strip mesh from a list of MeshInfo samples, each adding a right and a left vertex.
 * MakeMesh clears the lists and lets SetFirstPoint add the first pair and a fresh Mesh. AddPoint
 * and CreateMesh then append each later pair, with two triangles joining it to the pair before. V
 * coordinates grow with travelled distance, and isClockwise (set through UpdateDirect) decides
 * which vertex of a pair gets U = 1 and which gets U = margin. The finished arrays go to the
 * MeshFilter and, on request, to a convex MeshCollider.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Dralavel
{
	[RequireComponent(typeof(MeshFilter))]
	[RequireComponent(typeof(MeshRenderer))]
	[RequireComponent(typeof(MeshCollider))]
	public class MeshMaker : MonoBehaviour
	{
		MeshCollider meshCollider;
		MeshFilter meshFilter;
		MeshRenderer meshRenderer;
        public Material centerMat;

		protected Mesh mesh;
		protected List<Vector3> points = new List<Vector3>();
		protected List<Vector3> vertices = new List<Vector3>();
		protected List<Vector2> uvs = new List<Vector2>();
        protected List<int> centerTris = new List<int>();
		/// <summary>
		/// Index of the first vertex of the previous pair; it advances by 2 for each appended pair.
		/// </summary>
		protected int offset;
		/// <summary>
		/// Running V coordinate, in units of travelled distance divided by uScrollSpeed.
		/// </summary>
		protected float xoffset;

		[SerializeField, Range(2.0f, 24.0f)] protected float uScrollSpeed = 12.0f;
		protected bool isClockwise = true;
		protected float margin = 0.02f;

        public void UpdateDirect(bool isClockwise)
        {
            this.isClockwise = isClockwise;
        }

		/// <summary>
		/// Components are cached here, so MakeMesh needs Awake to have run.
		/// </summary>
		void Awake()
		{
			meshCollider = GetComponent<MeshCollider>();
			meshFilter = GetComponent<MeshFilter>();
			meshRenderer = GetComponent<MeshRenderer>();
		}

		/// <summary>
		/// Needs at least two entries in points. With offset at the previous pair, the triangles
		/// (offset, offset+1, offset+2) and (offset+1, offset+3, offset+2) join it to the pair
		/// added here.
		/// </summary>
		protected virtual void CreateMesh(MeshInfo MeshInfo)
		{
			Vector3 prevPos = points[points.Count - 2];
			Vector3 currentPos = points[points.Count - 1];

			vertices.Add(MeshInfo.Right);
			vertices.Add(MeshInfo.Left);
            if (isClockwise)
            {
                // V is read before this segment's length is added, so with samples at 0, 12 and 24
                // along a line and uScrollSpeed 12, the pairs get V 0, 0 and 1.
                uvs.Add(new Vector2(1.0f, xoffset));
                uvs.Add(new Vector2(margin, xoffset));
            }
            else
            {
                uvs.Add(new Vector2(margin, xoffset));
                uvs.Add(new Vector2(1.0f, xoffset));
            }
			xoffset += (currentPos - prevPos).magnitude / uScrollSpeed;
            centerTris.Add(offset);
            centerTris.Add(offset + 1);
            centerTris.Add(offset + 2);
            centerTris.Add(offset + 1);
            centerTris.Add(offset + 3);
            centerTris.Add(offset + 2);

			offset += 2;
		}

		protected virtual void SetFirstPoint(MeshInfo MeshInfo)
		{
			points.Add(MeshInfo.Pos);
			vertices.Add(MeshInfo.Right);
			vertices.Add(MeshInfo.Left);
            if (isClockwise)
            {
                uvs.Add(new Vector2(1.0f, 0.0f));
                uvs.Add(new Vector2(margin, 0.0f));
            }
            else
            {
                uvs.Add(new Vector2(margin, 0.0f));
                uvs.Add(new Vector2(1.0f, 0.0f));
            }

			// Destroys the mesh of the previous build, so each MakeMesh call leaves only one Mesh
			// owned by this component.
			if (mesh != null)
			{
				Destroy(mesh);
			}
			mesh = new Mesh();
		}

		void AddPoint(MeshInfo MeshInfo)
		{
			points.Add(MeshInfo.Pos);
			CreateMesh(MeshInfo);
		}

		void ResetMesh()
		{
			points.Clear();
			vertices.Clear();
			uvs.Clear();
            centerTris.Clear();

			xoffset = 0;
			offset = 0;
		}

		/// <summary>
		/// MeshInfoList needs at least one item; with exactly one, the mesh has two vertices and no
		/// triangles. Returns the last item. Vertices are assigned before triangles because Unity
		/// checks triangle indices against the vertex count.
		/// </summary>
		public MeshInfo MakeMesh(List<MeshInfo> MeshInfoList, bool hasCollider = true, float margin = 0.02f)
		{
			this.margin = margin;
			MeshInfo MeshInfo = MeshInfoList[0];

			ResetMesh();
			SetFirstPoint(MeshInfo);

			for (int i = 1, count = MeshInfoList.Count; i < count; i++)
			{
				MeshInfo = MeshInfoList[i];
				AddPoint(MeshInfo);
			}

			mesh.vertices = vertices.ToArray();
			mesh.uv = uvs.ToArray();
			mesh.triangles = centerTris.ToArray();

			meshFilter.sharedMesh = mesh;
			mesh.RecalculateBounds();
			mesh.RecalculateNormals();
			mesh.RecalculateTangents();

            if(hasCollider)
            {
                ActivatePhysics();
            }	
            else
            {
                meshCollider.enabled = false;
            }
			return MeshInfo;
		}

        public MeshInfo MakeMesh(List<MeshInfo> MeshInfoList, Material mat, bool hasCollider = true, float margin = 0.02f)
        {
            this.margin = margin;
            MeshInfo MeshInfo = MeshInfoList[0];

            ResetMesh();
            SetFirstPoint(MeshInfo);

            for (int i = 1, count = MeshInfoList.Count; i < count; i++)
            {
                MeshInfo = MeshInfoList[i];
                AddPoint(MeshInfo);
            }

            mesh.vertices = vertices.ToArray();
            mesh.uv = uvs.ToArray();
            mesh.triangles = centerTris.ToArray();

            meshFilter.sharedMesh = mesh;
            meshRenderer.sharedMaterial = mat;
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
            mesh.RecalculateTangents();

            if (hasCollider)
            {
                ActivatePhysics();
            }
            else
            {
                meshCollider.enabled = false;
            }
            return MeshInfo;
        }

		void ActivatePhysics()
		{
			meshCollider.sharedMesh = mesh;
			meshCollider.convex = true;
			meshCollider.enabled = true;
		}
	}
}
