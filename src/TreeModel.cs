/*
 * Before showing, replaces material slots 1 and 2 of the first renderer with the environment's
 * tree and grass materials; the array is assigned back because sharedMaterials returns a copy.
 */
using UnityEngine;
using Dralavel;

public class TreeModel : MapModel {
    public override void Show() {
        var targetRenderer = MyRendererList[0];
        var matList = targetRenderer.sharedMaterials;

        matList[1] = EnvironmentManager.Instance.TreeMat;
        matList[2] = EnvironmentManager.Instance.GrassMat;

        targetRenderer.sharedMaterials = matList;

        base.Show();
    }
}
