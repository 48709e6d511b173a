/*
 * Puts the environment's grass material into slot 1 of the first renderer, then shows the model.
 */
using UnityEngine;
using Dralavel;

public class GrassAndStoneModel : MapModel {

    public override void Show() {
        // The sharedMaterials getter returns a copy, so the edited array must be assigned back.
        Material[] mats = MyRendererList[0].sharedMaterials;
        mats[1] = EnvironmentManager.Instance.GrassMat;
        MyRendererList[0].sharedMaterials = mats;
        base.Show();
    }
}
