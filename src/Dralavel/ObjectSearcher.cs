/*
 * Wraps Unity physics overlap and cast queries behind a shape selector. Sphere shapes use
 * halfExtents.x as the radius, and box queries are always axis-aligned with identity rotation.
 */
using UnityEngine;
namespace Dralavel
{
	public static class ObjectSearcher
	{
		public enum Form
		{
			Sphere, Box, Point
		}

        public static Collider[] GetObject(Form form, Vector3 center, Vector3 halfExtents, int layerMask)
		{
			switch (form)
			{
                case Form.Sphere : return OverlapSphere(center, halfExtents.x, layerMask);
                case Form.Box : return OverlapBox(center, halfExtents, layerMask);
				// Point, or any other value, gets null rather than an empty array.
				default: return null;
			}
		}

        static Collider[] OverlapSphere(Vector3 center, float radius, int layerMask)
		{
			return Physics.OverlapSphere(center, radius, layerMask);
		}

        static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, int layerMask)
		{
			return Physics.OverlapBox(center, halfExtents, Quaternion.identity, layerMask);
		}

        public static bool HasObject(Vector3 center, Vector3 direction, float distance, int layerMask)
		{
			return Physics.Raycast(center, direction, distance, layerMask);
		}

        /// <summary>
        /// Only Sphere does a sphere cast; Box and Point both fall back to a thin ray. Returns the
        /// hit collider's transform, or null when nothing is hit.
        /// </summary>
        public static Transform RaycastHit(Form form, Vector3 origin, Vector3 halfExtents, Vector3 direction, float distance, int layerMask)
		{
			var ray = new Ray(origin, direction);
			RaycastHit hit;

			if(form == Form.Sphere)
			{
				if(Physics.SphereCast(ray, halfExtents.x, out hit, distance, layerMask))
				{
					return hit.collider.transform;
				}
			}
			else
			{
				if (Physics.Raycast(ray, out hit, distance, layerMask))
				{
					return hit.collider.transform;
				}
			}

			return null;
		}

        /// <summary>
        /// Reports only whether the swept box hits something, not what it hits.
        /// </summary>
        public static bool HasObjectInBox(Vector3 origin, Vector3 halfExtents, Vector3 direction, float distance, int layerMask)
		{
			return Physics.BoxCast(origin, halfExtents, direction, Quaternion.identity, distance, layerMask);
		}
	}
}
