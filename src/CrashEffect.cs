/*
 * Particle effect that takes a Gradient as its generic parameter, sets it as the particles' start
 * colour and plays; a non-Gradient argument makes the cast throw.
 */
using UnityEngine;
using Dralavel;

public class CrashEffect : BaseEffect
{
    public override void PlayEffect<T>(T param)
    {
        var main = MyEffect.main;

        var grad = (Gradient)(object)param;

        main.startColor = new ParticleSystem.MinMaxGradient()
        {
            mode = ParticleSystemGradientMode.Gradient,
            gradient = grad
        };

        this.Play();
    }
}
