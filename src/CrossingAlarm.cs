/*
 * Map object that, while active, loops: flash its Lamp, pulse its scale, play warning and train
 * sounds when near the player, and ask the train road on its parent to spawn a train. OnActivate
 * picks the pause between cycles and starts the loop; OnDeactivate and StopAlart stop it and turn
 * the lamp off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

[RequireComponent (typeof(Lamp))]
public class CrossingAlarm : MapObject
{
    private Coroutine cor;
    private Lamp lamp;

    private ITrainRoad trainRoad;
    [SerializeField]
    private AudioClip alartSound;
    [SerializeField]
    private AudioClip trainSound;

    [SerializeField]
    private float maxDuration = 7f;

    protected override void Awake()
    {
        base.Awake();
        this.lamp = GetComponent<Lamp>();

        // The parent transform has to carry an ITrainRoad component for SpawnTrain in the loop to
        // have a target.
        trainRoad = this.transform.parent.GetComponent<ITrainRoad>();
    }

    protected override void OnActivate()
    {
        // Stops any loop left from an earlier activation so two loops never run together.
        this.StopAlart();

        // One random gap per activation, between 2.5 and maxDuration seconds, reused for every
        // cycle.
        var duration = UnityEngine.Random.Range(2.5f, this.maxDuration);
        cor = StartCoroutine(Alart(duration));

        ChangeScale(Vector3.one * 2f);
    }

    protected override void OnDeactivate()
    {
        this.StopAlart();
    }
        
    public void StopAlart()
    {
        if (cor != null)
        {
            StopCoroutine(cor);
        }
            
        lamp.EndFrash();
    }

    private IEnumerator Alart(float duration)
    {
        // A random first delay of 0.5 to 2.5 seconds staggers alarms activated at the same moment.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2.5f));

        while (true)
        {
            lamp.StartFrash();

            ChangeScale(Vector3.one * 2f, Vector3.one * 2.5f, 0.15f);

            yield return new WaitForSeconds(0.1f);

            if (IsNearPlayer())
            {
                var id = SoundManager.Instance.Play(
                    SoundType.SE,
                    alartSound, this.transform, SoundManager.Space.ThreeD, 0, 0.8f);

                // The train sound follows the alarm by 1.2 seconds; this Delay coroutine is not
                // stored in cor, so StopAlart does not cancel it.
                StartCoroutine(Delay(1.2f, () =>
                {
                    SoundManager.Instance.Play(
                        SoundType.SE,
                        trainSound, this.transform, SoundManager.Space.ThreeD, 0, 0.8f);
                }));
                // The alarm sound's 3D settings are applied right after it starts, using the id
                // that Play returned.
                SoundManager.Instance.SetUpThreeDSound(id, 0f, 0f, 12f);
            }

            // Six flashes at 0.1 second steps, about 0.6 seconds in all, before the lamp goes off
            // and the train is spawned.
            for (int i = 0; i < 6; i++)
            {
                lamp.Frash();
                yield return new WaitForSeconds(0.1f);
            }

            lamp.EndFrash();

            trainRoad.SpawnTrain();

            ChangeScale(Vector3.one * 2.5f, Vector3.one * 2f, 0.15f);

            yield return new WaitForSeconds(duration);
        }
    }

    private IEnumerator Delay(float delayTime, Action action)
    {
        yield return new WaitForSeconds(delayTime);

        action();
    }
}
