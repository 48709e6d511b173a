/*
 * Mesh maker that builds a triangle fan: the first point adds two vertices, and each later point
 * adds one edge vertex plus a triangle from vertex 0 to the previous and new vertex. The side used
 * (left or right) and the winding follow isClockwise, and the v coordinate accumulates travelled
 * distance divided by uScrollSpeed.
 */
using UnityEngine;
using Dralavel;

public class FanMaker : MeshMaker
{
    protected override void CreateMesh(MeshInfo MeshInfo)
    {
        // Needs at least two recorded points, the last being the current one, to measure the
        // segment length.
        var last1 = points[points.Count - 2];
        var last2 = points[points.Count - 1];

        if (isClockwise)
        {
            vertices.Add(MeshInfo.Left);
        }
        else
        {
            vertices.Add(MeshInfo.Right);
        }

        // Both branches add the same UV, so the parity of offset does not change the result.
        if(offset % 2 == 1)
        {
            uvs.Add(new Vector2(0f, xoffset));
            // The UV takes xoffset before this segment is added; e.g. a 3-unit segment with
            // uScrollSpeed 6 then advances xoffset by 0.5.
            xoffset += (last2 - last1).magnitude / uScrollSpeed;
        }
        else
        {
            uvs.Add(new Vector2(0f, xoffset));
            xoffset += (last2 - last1).magnitude / uScrollSpeed;
        }

        // Swapping the last two indices reverses the triangle winding to match the mirrored vertex
        // side.
        if (isClockwise)
        {
            this.centerTris.Add(0);
            this.centerTris.Add(offset);
            this.centerTris.Add(offset + 1);
        }
        else
        {
            this.centerTris.Add(0);
            this.centerTris.Add(offset + 1);
            this.centerTris.Add(offset);
        }

        offset++;
    }

    protected override void SetFirstPoint(MeshInfo MeshInfo)
    {
        points.Add(MeshInfo.Pos);

        if (isClockwise)
        {
            vertices.Add(MeshInfo.Right);
            vertices.Add(MeshInfo.Left);
        }
        else
        {
            vertices.Add(MeshInfo.Left);
            vertices.Add(MeshInfo.Right);
        }

        uvs.Add(new Vector2(1f, 0f));
        uvs.Add(new Vector2(0f, 0f));

        mesh = new Mesh();
    }
}
