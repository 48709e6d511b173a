/*
 * Stateless helpers: direction to angle, a cubic Hermite spline evaluated by matrix product, a
 * Bezier point by repeated lerping, and a point on a projectile parabola.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
	public static class DralavelMath
	{
		public static float VecToDeg(Vector2 vec)
		{
			// Atan2 takes y first, so (0, 1) gives 90 and (-1, 0) gives 180.
			float rad = Mathf.Atan2(vec.y, vec.x);
			return rad * Mathf.Rad2Deg;
		}

		public static Vector3 CalcSpline(Vector3 p1, Vector3 p2, Vector3 v1, Vector3 v2, float t)
		{
			var s = new Matrix4x4();
			var h = new Matrix4x4();
			var hp = new Matrix4x4();

			s.m00 = t * t * t;
			s.m01 = t * t;
			s.m02 = t;
			s.m03 = 1.0f;

			h.m00 = 2.0f;
			h.m01 = -2.0f;
			h.m02 = 1.0f;
			h.m03 = 1.0f;
			h.m10 = -3.0f;
			h.m11 = 3.0f;
			h.m12 = -2.0f;
			h.m13 = -1.0f;
			h.m20 = 0.0f;
			h.m21 = 0.0f;
			h.m22 = 1.0f;
			h.m23 = 0.0f;
			h.m30 = 1.0f;
			h.m31 = 0.0f;
			h.m32 = 0.0f;
			h.m33 = 0.0f;

			hp.m00 = p1.x;
			hp.m01 = p1.y;
			hp.m02 = p1.z;
			hp.m03 = 1.0f;
			hp.m10 = p2.x;
			hp.m11 = p2.y;
			hp.m12 = p2.z;
			hp.m13 = 1.0f;
			hp.m20 = v1.x;
			hp.m21 = v1.y;
			hp.m22 = v1.z;
			hp.m23 = 1.0f;
			hp.m30 = v2.x;
			hp.m31 = v2.y;
			hp.m32 = v2.z;
			hp.m33 = 1.0f;

			// Row 0 of s is [t³, t², t, 1], so row 0 of the product blends p1, p2, v1 and v2: t =
			// 0 yields p1 and t = 1 yields p2.
			var ret = s * h * hp;
			return ret.GetRow(0);
		}

		public static Vector3 CalcBezierPos(List<Vector3> positionList, float rate)
		{
			var pos = new List<Vector3>();
			// Each pass lerps neighbouring points, leaving one point fewer, until one remains; a
			// list with fewer than two points leaves pos empty and pos[0] throws.
			for (int i = 0, count = positionList.Count - 1; i < count; i++)
			{
				pos.Add(Vector3.Lerp(positionList[i], positionList[i + 1], rate));
			}

			if (pos.Count > 1)
			{
				return CalcBezierPos(pos, rate);
			}
			else
			{
				return pos[0];
			}
		}

		public static Vector3 GetParabolaPos(float v0, float deg, float x, Vector3 forward)
		{
			float g = Mathf.Abs(Physics.gravity.y) - 0.1f;
			// Since 1 + cos 2θ = 2cos²θ, this is x·tanθ − g·x²/(2·v0²·cos²θ); with default gravity
			// g is 9.71, so at 45°, v0 = 10 and x = 10 it gives y = 0.29.
			float y = Mathf.Tan(Deg2Rad(deg)) * x - g * Pow(x, 2) / (Pow(v0, 2) * (1 + Mathf.Cos(Deg2Rad(2 * deg))));

			return (forward * x) + (Vector3.up * y);
		}

		static float Deg2Rad(float deg)
		{
			return deg * Mathf.Deg2Rad;
		}

		static float Pow(float a, int n)
		{
			return Mathf.Pow(a, n);
		}
	}
}
