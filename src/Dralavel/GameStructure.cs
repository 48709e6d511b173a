/*
 * Provides lazily created root transforms that group scene objects by role, and at Awake puts the
 * manager, observer and common roots under one parent. Each property getter creates a new named
 * GameObject when its backing field is null, and Unity's null check also treats a destroyed object
 * as null, so these getters do not return null. Init reuses an existing scene object named
 * GameStructure and creates one only if none is found. The level design root is created on demand
 * but is never parented there.
 */
using UnityEngine;

namespace Dralavel {
	public class GameStructure : SingletonMonoBehaviour<GameStructure> {
		Transform gameStructure;
		static Transform levelDesign;
		static Transform managers;
		static Transform observers;
		static Transform common;

		public Transform MyGameStructure {
			get {
				if(gameStructure == null) {
					gameStructure = new GameObject("GameStructure").transform;
				}
				return gameStructure;
			}
			set {
				gameStructure = value;
			}
		}
		public static Transform LevelDesign {
			get {
				if(levelDesign == null) {
					levelDesign = new GameObject("LevelDesign").transform;
				}
				return levelDesign;
			}
			set {
				levelDesign = value;
			}
		}
		public static Transform Managers {
			get {
				if(managers == null) {
					managers = new GameObject("Managers").transform;
				}
				return managers;
			}
			set {
				managers = value;
			}
		}
		public static Transform Observers {
			get {
				if(observers == null) {
					observers = new GameObject("Observers").transform;
				}
				return observers;
			}
			set {
				observers = value;
			}
		}
		public static Transform Common {
			get {
				if(common == null) {
					common = new GameObject("Common").transform;
				}
				return common;
			}
			set {
				common = value;
			}
		}

		public enum Type {
			Manager,
			Observer,
			LevelDesign,
			Common,
		};

		protected override void Awake() { // safe method when have to run many class's Awake
			base.Awake();
			Init();
		}
		void Init() {
			// set transform of structure
			GameObject structureObject = GameObject.Find("GameStructure");
			if(structureObject != null) {
				gameStructure = structureObject.transform;
			}
			Transform parent = MyGameStructure;
			// Reading each property here creates its root if needed, and SetParent then attaches
			// that root to the structure parent.
			Managers.SetParent(parent);
			Observers.SetParent(parent);
			Common.SetParent(parent);
		}
		public Transform GetTrans(Type type) {
			switch(type) {
				case Type.Manager:
					return Managers;
				case Type.LevelDesign:
					return LevelDesign;
				case Type.Observer:
					return Observers;
				case Type.Common:
					return Common;
				default:
					// This is reached only for a value outside the four enum members, such as a
					// cast integer, and the caller then gets null.
					return null;
			}
		}
	}
}
