/*
 * Holds one point of a generated road strip: its centre, heading, and right and left edge points.
 * Width and sideways direction are derived on demand from the centre and the right edge.
 */
using UnityEngine;

public class MeshInfo
{
    public Vector3 Pos
    {
        get;private set;
    }
    public Vector3 DirectVec
    {
        get;private set;
    }
    public Vector3 Right
    {
        get;private set;
    }
    public Vector3 Left
    {
        get;private set;
    }
    /// <summary>
    /// Distance from the centre to the right edge only; for example, Pos (0,0,0) and Right (2,0,0)
    /// give 2, with HorizontalVec (1,0,0).
    /// </summary>
    public float Width
    {
        get
        {
            return (Right - Pos).magnitude;
        }
    }
    public Vector3 HorizontalVec
    {
        get
        {
            return (Right - Pos).normalized;
        }
    }

    /// <summary>
    /// The first three constructors leave Right and Left at Vector3.zero, so Width and
    /// HorizontalVec mean little until SetMeshWidth or UpdateInfo runs.
    /// </summary>
    public MeshInfo()
    {
        this.Pos = Vector3.zero;
        this.DirectVec = Vector3.zero;
    }
    public MeshInfo(Vector3 pos)
    {
        this.Pos = pos;
        this.DirectVec = Vector3.zero;
    }
    public MeshInfo(Vector3 pos, Vector3 normalizedVec)
    {
        this.Pos = pos;
        this.DirectVec = normalizedVec;
    }
    /// <summary>
    /// DirectVec stays zero here until SetDirect is called.
    /// </summary>
    public MeshInfo(Vector3 pos, Vector3 right, Vector3 left)
    {
        this.Pos = pos;
        this.Right = right;
        this.Left = left;
    }

    public void UpdateInfo(Vector3 center, Vector3 right, Vector3 left)
    {
        this.Pos = center;
        this.Right = right;
        this.Left = left;
    }
    public void SetMeshWidth(Vector3 right, Vector3 left)
    {
        this.Right = right;
        this.Left = left;
    }
    public void SetDirect(Vector3 direct)
    {
        this.DirectVec = direct;
    }
}
