/*
 * Does the same material swap as TreeModel but on slots 2 and 3 of the first renderer, so the
 * renderer needs at least four material slots.
 */
using UnityEngine;
using Dralavel;

public class TreeStoneModel : MapModel {
    public override void Show() {
        var targetRenderer = MyRendererList[0];
        var matList = targetRenderer.sharedMaterials;

        matList[2] = EnvironmentManager.Instance.TreeMat;
        matList[3] = EnvironmentManager.Instance.GrassMat;

        targetRenderer.sharedMaterials = matList;

        base.Show();
    }
}
