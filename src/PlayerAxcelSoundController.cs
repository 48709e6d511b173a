/*
 * Engine sound ramps on one AudioSource: the start ramp raises volume to 1 and pitch to maxPitch
 * over 1.2 s, and the stop ramp lowers volume to 0 and pitch to minPitch over 0.5 s before
 * stopping the source. Both ramps pass their progress through FloatLerp with quadratic easing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAxcelSoundController : MonoBehaviour
{
    [SerializeField] private AudioSource source;
    private PlayerProvider provider;

    private float minPitch = 0.3f;
    private float maxPitch = 0.6f;

    public PlayerAxcelSoundController() { }

    void Start()
    {
    }

    public void StartAxcel()
    {
    }

    public void RestartAxcel()
    {
    }

    public void StopAxcel()
    {
    }

    private IEnumerator AxcelStart(float startVolume, float startPitch)
    {
        source.volume = startVolume;

        yield return FloatLerp(1.2f, (t) =>
        {
            source.volume = Mathf.Lerp(startVolume, 1, InQuad(t));
            source.pitch = Mathf.Lerp(startPitch, maxPitch, InQuad(t));
        });
    }

    private IEnumerator AxcelStop()
    {
        float startVolume = source.volume;
        float startPitch = source.pitch;

        yield return FloatLerp(0.5f, (t) =>
        {
            source.volume = Mathf.Lerp(startVolume, 0, InQuad(t));
            source.pitch = Mathf.Lerp(startPitch, minPitch, OutQuad(t));
        });

        source.Stop();
    }

    /// <summary>
    /// Progress t / duration can pass 1 on the last frame, for example 0.52 / 0.5 = 1.04, and the
    /// closing action(1) makes the final value land exactly on the end.
    /// </summary>
    private IEnumerator FloatLerp(float duration, System.Action<float> action)
    {
        float t = 0;
        while (true)
        {
            t += Time.deltaTime;
            action(t / duration);
            if (t > duration)
                break;
            yield return null;
        }
        action(1);
    }

    private float InQuad(float x)
    {
        return x * x;
    }

    /// <summary>
    /// Mirror of InQuad that changes fast early and slowly late; 0.5 gives 0.75, where InQuad gives
    /// 0.25.
    /// </summary>
    private float OutQuad(float x)
    {
        return 1 - InQuad(1 - x);
    }
}
