/*
 * Flashes two child sprite lamps in turn and keeps them turned toward the camera. Activate hides
 * every lamp, restarts the flashing coroutine, caches the camera provider once and turns on the
 * facing done each frame in Update. Deactivate stops the coroutine, turns the facing off and hides
 * the lamps again.
 */
using System.Collections;
using Dralavel;
using UnityEngine;

public class PatLamp : MonoBehaviour
{
    [SerializeField] private float lampInterval = 0.25f;
    private SpriteMapObject[] lamps;
    private Coroutine cor;

    private CameraProvider provider = null;
    private bool isBillBoard = false;

    public PatLamp() { }

    private void Awake() => lamps = GetComponentsInChildren<SpriteMapObject>();

    private void Init()
    {
        for (int i = 0; i < lamps.Length; i++)
        {
            lamps[i].Hide();
        }
    }

    public void Activate()
    {
        Init();

        if (cor != null)
        {
            StopCoroutine(cor);
        }
        cor = StartCoroutine(Play());

        if (provider == null)
        {
            provider = Dralavel.SingletonMonoBehaviour<Dralavel.CameraProvider>.Instance;
        }

        isBillBoard = true;
    }

    public void Deactivate()
    {
        if (cor != null)
        {
            StopCoroutine(cor);
        }

        isBillBoard = false;

        Init();
    }

    public void UpdateFrashInterval(float interval)
    {
        lampInterval = interval;
    }

    private void Update()
    {
        if (isBillBoard)
        {
            Vector3 targetPos = provider.transform.position;
            // The target keeps the lamp object's own x, so the look direction has no x part and
            // the lamps turn only within the y-z plane toward the camera.
            targetPos.x = transform.position.x;

            for (int i = 0; i < lamps.Length; i++)
            {
                lamps[i].transform.LookAt(targetPos);
            }
        }
    }

    private IEnumerator Play()
    {
        // The wait is built once per run, so a new interval from UpdateFrashInterval applies only
        // from the next Activate.
        WaitForSeconds interval = new WaitForSeconds(lampInterval);

        for (int i = 0; i < lamps.Length; i++)
        {
            lamps[i].Show();
        }

        // Needs at least two lamps; lamps 0 and 1 swap every interval, for example 0.25 s each.
        while (true)
        {
            lamps[0].Show();
            lamps[1].Hide();
            yield return interval;

            lamps[1].Show();
            lamps[0].Hide();
            yield return interval;
        }
    }
}
