// Stand-in for the Unity engine's RectTransformUtility (stubs/): screen position of a world point through a camera.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		// Without a camera the world point is taken as a screen point (Screen Space - Overlay).
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}
	}
}
