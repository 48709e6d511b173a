/*
 * Button shown only when the linked unlock button reports that it can be used on view. While it is
 * active, it repeats an appeal every 3 seconds after a 0.5-second delay, scaling from 1 to 1.15
 * and showing a glow effect.
 */
using UnityEngine;
using Dralavel;

public class TransSkinButton : ButtonParts {
    [SerializeField]
    KagayakiEffect kagayakiEffect;

    [SerializeField]
    UnlockRandomButton unlockRundomButton;

    Coroutine appealCor;

    protected override bool CanActivate() {
        return unlockRundomButton.CanUseOnView();
    }

    protected override void OnActivate() {
        base.OnActivate();

        // Any running appeal is stopped first so that reactivating does not leave two loops
        // running; the loop also ends by itself once IsActive is false.
        Stop();
        appealCor = StartCoroutine(Appeal());
    }

    protected override void OnDeactivate () {
		base.OnDeactivate();

        Stop();
    }

    void Stop() {
        if(appealCor != null) {
            StopCoroutine(appealCor);
        }
    }

    System.Collections.IEnumerator Appeal() {
        yield return new WaitForSeconds(0.5f);

        while(IsActive) {
            ChangeScale(Vector3.one, Vector3.one * 1.15f, 0.6f);
            kagayakiEffect.ShowKagayaki(new Vector2(350, 120), 1, 1.2f);
            yield return new WaitForSeconds(3.0f);
        }
    }
}
