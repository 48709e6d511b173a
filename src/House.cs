/*
 * Map obstacle that, on wake, turns its serialized scale into one random uniform size. It then
 * instantiates the prefab as a child "Model" on the Obstacle tag and layer, turned -90° about Y.
 * The child gets a trigger BoxCollider narrowed slightly in X, plus a MapModel.
 */
using UnityEngine;
using Dralavel;

public class House : MapObject {
    [SerializeField] private Vector3 initScale;
    [SerializeField] private GameObject prefab;

    protected override void Awake() {
        base.Awake();
        // Averages the axes and applies a random 0.7–1 factor. For example, (1,2,3) averages to 2,
        // giving a uniform scale between 1.4 and 2.
        float length = (initScale.x + initScale.y + initScale.z) / 3;
        initScale = Vector3.one * (length * Mathf.Lerp(0.7f, 1, Random.value));
        UpdateModel();
    }

    private void UpdateModel() {
        GameObject model = Instantiate(prefab);
        model.name = "Model";
        model.tag = "Obstacle";
        model.layer = LayerMask.NameToLayer("Obstacle");
        model.transform.SetParent(transform);
        model.transform.localScale = initScale;
        model.transform.rotation = Quaternion.Euler(0, -90, 0);
        var col = model.AddComponent<BoxCollider>();
        // Unity sizes a newly added BoxCollider to the model's bounds, so the 0.01 trim applies to
        // that fitted size.
        Vector3 size = col.size;
        size.x -= 0.01f;
        col.size = size;
        col.isTrigger = true;
        model.AddComponent<MapModel>();
    }
}
