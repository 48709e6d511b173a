// Stand-in for the Unity engine's RectTransform (stubs/): anchors, pivot and size in the parent's rect; localPosition follows anchoredPosition.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		// m_LocalPosition (Transform) holds anchoredPosition3D: x, y from the anchor reference point.
		internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		internal Vector2 m_SizeDelta = new Vector2(100f, 100f);

		internal RectTransform() { }

		public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
		public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
		public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

		public Vector2 anchoredPosition
		{
			get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
			set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
		}

		public Vector3 anchoredPosition3D
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		// The rect in this object's own space (origin at the pivot); under no RectTransform (a canvas
		// root) it spans the screen.
		public Rect rect
		{
			get
			{
				Vector2 size;
				if (m_Parent is RectTransform p)
					size = Mul(p.rect.size, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
				else
					size = new Vector2(Screen.width, Screen.height);
				Vector2 min = -Mul(m_Pivot, size);
				return new Rect(min.x, min.y, size.x, size.y);
			}
		}

		// Pivot position in the parent's space when anchoredPosition is zero.
		Vector3 AnchorReference()
		{
			if (!(m_Parent is RectTransform p)) return Vector3.zero;
			Rect pr = p.rect;
			Vector2 t = m_AnchorMin + Mul(m_AnchorMax - m_AnchorMin, m_Pivot);
			return new Vector3(pr.xMin + pr.width * t.x, pr.yMin + pr.height * t.y, 0f);
		}

		internal override Vector3 GetLocalPosition() { return AnchorReference() + m_LocalPosition; }
		internal override void SetLocalPosition(Vector3 value) { m_LocalPosition = value - AnchorReference(); }

		static Vector2 Mul(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }
	}
}
