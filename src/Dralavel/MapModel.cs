/*
 * Wraps the visual child of a map object. At Awake it caches every child renderer, the first child
 * collider and the MapObject on its parent, then turns them on or off together to show or hide the
 * model.
 */
using UnityEngine;

namespace Dralavel {
public class MapModel : MonoBehaviour {
	[SerializeField] Vector3 size;
	public Renderer[] MyRendererList { get; protected set; }
	public Collider MyCollider { get; protected set;}
	public MapObject MapObj { get; private set; }
	public Vector3 ModelSize {
		get {
			return size;
		}
		set {
			size = value;
		}
	}
	void Awake() {
		MyRendererList = GetComponentsInChildren<Renderer>();
		MyCollider = GetComponentInChildren<Collider>();
		// Needs a parent transform, because the MapObject is read from it.
		MapObj = transform.parent.GetComponent<MapObject>();
	}
	// default is show, if you want to hide, insert false to bool value
	private void UpdateState(bool isShow) {
		foreach(Renderer renderer in MyRendererList) {
			renderer.enabled = isShow;
		}
		if(MyCollider != null) {
			MyCollider.enabled = isShow;  
		}
	}
	public void Hide() {
		UpdateState(false);
	}
	public virtual void Show() {
		UpdateState(true);
	}

	public void UpdateScale(Vector3 idealScale) {
		transform.localScale = idealScale;
	}

	public virtual void UpdateCollisionEnable(bool isActive) {
		if(MyCollider != null) {
			MyCollider.enabled = isActive;
		}
	}

	MaterialPropertyBlock block;
	public void UpdateMaterialTexture(Texture newTex) {
		if(block == null) {
			block = new MaterialPropertyBlock();
		}
		block.SetTexture("_MainTex", newTex);
		// Only the first cached renderer gets the texture, through a reused property block, so the
		// shared material is left unchanged.
		MyRendererList[0].SetPropertyBlock(block);
	}
}
}
