// Stand-in for the Unity engine's LayerMask (stubs/): layer bit masks; unknown layer names get numbers from 8 on.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		int m_Mask;

		static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
		};
		static int nextFreeLayer = 8;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		// Built-in layers keep Unity's numbers; any other name is assigned the next free one and remembered.
		public static int NameToLayer(string layerName)
		{
			if (layerName == null) return -1;
			if (layers.TryGetValue(layerName, out int layer)) return layer;
			if (nextFreeLayer > 31) return -1;
			layers[layerName] = nextFreeLayer;
			return nextFreeLayer++;
		}

		public static string LayerToName(int layer)
		{
			foreach (var pair in layers) if (pair.Value == layer) return pair.Key;
			return "";
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer >= 0) mask |= 1 << layer;
			}
			return mask;
		}
	}
}
