/*
 * Shows a single car skin prefab on a spinning stand. When they change the shown car, UpdateModel,
 * ShowNewSkin, ChangeColor and ChangeNewColor each destroy the previous instance, instantiate a
 * prefab from the current SkinInfo's skins list by color index, parent it under model and turn it
 * into a replica. Show starts a slow continuous spin and a repeating scale pulse, and Hide stops
 * them. ChangeNewColor blocks input with guardWindow while NewColorAction spins the stand up fast,
 * and swaps the model only once the spin ends. currentInfo and colorId are shared state: the color
 * methods index currentInfo.skins, so a skin must be set first.
 */
using HyperCasual.IOUtility;
using Dralavel;
using System;
using System.Collections;
using UnityEngine;

public class ShowRoom : MapObject
{
    [SerializeField]
    private Transform pedestalTrans;

    [SerializeField]
    private MapObject model;
    [SerializeField]
    private BaseEffect praiseEffect;

    private Transform modelTrans;
    private SkinInfo currentInfo;
    private int colorId = 0;

    [SerializeField]
    private ImageParts guardWindow;

    /// <summary>
    /// Handles are kept so that Hide can stop the coroutines that Show started.
    /// </summary>
    private Coroutine rollCor;
    private Coroutine playCor;
    [SerializeField]
    private AnimationCurve newColorCurve;

    public void Prepare(SkinInfo currentSkin)
    {
        UpdateModel(currentSkin);
    }

    public override void Show()
    {
        rollCor = StartCoroutine(Roll());
        playCor = StartCoroutine(Idling());
    }

    public override void Hide()
    {
        if (rollCor != null)
            StopCoroutine(rollCor);

        if (playCor != null)
            StopCoroutine(playCor);
    }

    private IEnumerator Roll()
    {
        var upVec = Vector3.up;
        var trans = this.transform;

        while (true)
        {
            yield return null;

            // Rotates the whole showroom 20 degrees per second around the up axis, independent of
            // frame rate.
            trans.Rotate(upVec * Time.deltaTime * 20);
        }
    }

    private IEnumerator Idling()
    {
        var baseScale = Vector3.one;
        var interval = new WaitForSeconds(0.25f);

        while (true)
        {
            // Re-triggers the scale pulse from unit scale to 5% taller every quarter second.
            model.ChangeScale(baseScale, baseScale + Vector3.up * 0.05f, 0.3f);

            yield return interval;
        }
    }

    public void UpdateModel(SkinInfo info)
    {
        currentInfo = info;
        // A newly set skin always starts at its first color variant.
        colorId = 0;

        if (modelTrans != null)
        {
            Destroy(modelTrans.gameObject);
        }

        // Index 0 is the default color, so the skins list must not be empty.
        modelTrans = Instantiate(info.skins[colorId]).transform;

        modelTrans.SetParent(model.transform);
        // Lifts the car 0.1 units above the model anchor and resets rotation and scale, so the
        // prefab's own transform values do not carry over.
        modelTrans.transform.localPosition = Vector3.up * 0.1f;
        modelTrans.transform.localRotation = Quaternion.identity;
        modelTrans.transform.localScale = Vector3.one;

        // The prefab must carry a CarSkin component.
        modelTrans.GetComponent<CarSkin>().BecomeReplica();

        model.MoveLocalPos(Vector3.zero, Vector3.up * 0.2f, 0.135f);
    }

    public void ShowNewSkin(SkinInfo info)
    {
        currentInfo = info;
        colorId = 0;

        if (modelTrans != null)
        {
            Destroy(modelTrans.gameObject);
        }

        modelTrans = Instantiate(info.skins[colorId]).transform;

        modelTrans.SetParent(model.transform);
        modelTrans.transform.localPosition = Vector3.up * 0.1f;
        modelTrans.transform.localRotation = Quaternion.identity;
        modelTrans.transform.localScale = Vector3.one;

        modelTrans.GetComponent<CarSkin>().BecomeReplica();

        // A new skin gets a larger scale change and the praise effect instead of the small hop
        // used by UpdateModel.
        model.ChangeScale(Vector3.one, Vector3.one * 1.5f, 0.5f);

        praiseEffect.Play();
    }

    public void ChangeColor(int colorId)
    {
        // Picking the color already shown only replays the hop and keeps the current instance.
        if (this.colorId == colorId)
        {
            model.MoveLocalPos(Vector3.zero, Vector3.up * 0.2f, 0.135f);
            return;
        }

        this.colorId = colorId;

        if (modelTrans != null)
        {
            Destroy(modelTrans.gameObject);
        }

        modelTrans = Instantiate(currentInfo.skins[colorId]).transform;

        modelTrans.SetParent(model.transform);
        modelTrans.transform.localPosition = Vector3.up * 0.1f;
        modelTrans.transform.localRotation = Quaternion.identity;
        modelTrans.transform.localScale = Vector3.one;

        modelTrans.GetComponent<CarSkin>().BecomeReplica();

        model.MoveLocalPos(Vector3.zero, Vector3.up * 0.2f, 0.135f);
    }

    public void ChangeNewColor(int colorId, Action<int> onFinish)
    {
        if (this.colorId == colorId)
        {
            model.MoveLocalPos(Vector3.zero, Vector3.up * 0.2f, 0.135f);
            return;
        }

        // colorId is recorded immediately, so a repeat call for the same color during the spin
        // takes the early return above.
        this.colorId = colorId;
        var orgVec = MyLocalRotation;

        // Activated before the spin and deactivated in the callback, so it covers the whole
        // 2-second animation.
        guardWindow.Activate();

        StartCoroutine(NewColorAction(2, () =>
        {
            guardWindow.Deactivate();

            if (modelTrans != null)
            {
                Destroy(modelTrans.gameObject);
            }

            modelTrans = Instantiate(currentInfo.skins[colorId]).transform;

            modelTrans.SetParent(model.transform);
            modelTrans.transform.localPosition = Vector3.up * 0.1f;
            modelTrans.transform.localRotation = Quaternion.identity;
            modelTrans.transform.localScale = Vector3.one;

            modelTrans.GetComponent<CarSkin>().BecomeReplica();

            praiseEffect.Play();

            // Receives the color id captured when the spin started.
            onFinish.Invoke(colorId);
        }));
    }

    private IEnumerator NewColorAction(float duration, Action onFinish)
    {
        var trans = this.transform;
        var upVec = Vector3.up;
        float timer = 0;
        float rate = 0;

        int startSpeed = 20;
        int endSpeed = 3000;

        while (rate < 1)
        {
            timer += Time.deltaTime;
            // rate runs from 0 to 1 over duration seconds; clamping makes the loop end on the
            // frame the timer passes duration.
            rate = Mathf.Clamp01(timer / duration);

            var animeRate = rotationCurve.Evaluate(rate);
            // Speed is interpolated by the curve from 20 to 3000 degrees per second; a curve value
            // of 0.5 gives 1510 degrees per second.
            trans.Rotate(upVec * Time.deltaTime * Mathf.Lerp(startSpeed, endSpeed, animeRate));
            yield return null;
        }

        onFinish?.Invoke();
    }
}
