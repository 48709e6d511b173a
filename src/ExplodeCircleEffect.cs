/*
 * Particle effect placed 0.2 units above its parent that takes a float as its generic parameter,
 * applies it as a constant start size and plays.
 */
using UnityEngine;
using Dralavel;

public class ExplodeCircleEffect : BaseEffect
{
    void Start()
    {
        this.transform.localPosition = Vector3.up * 0.2f;
    }

    public override void PlayEffect<T>(T param)
    {
        var main = MyEffect.main;
        var startSize = main.startSize;

        // Unboxing through object needs exactly a float; an int or double argument throws
        // InvalidCastException.
        startSize.constant = (float)(object)param;
        main.startSize = startSize;

        this.Play();
    }
}
