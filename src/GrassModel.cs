/*
 * Gives the first renderer the environment's grass material before showing the model.
 */
using UnityEngine;
using Dralavel;

public class GrassModel : MapModel {
    public override void Show() {
        MyRendererList[0].sharedMaterial = EnvironmentManager.Instance.GrassMat;
        base.Show();
    }
}
