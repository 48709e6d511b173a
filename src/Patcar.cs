/*
 * Car skin that runs the base activation steps and then starts flashing its lamp.
 */
using UnityEngine;

public class Patcar : CarSkin
{
    [SerializeField] private PatLamp patLamp;

    public Patcar() { }

    protected override void OnActivate()
    {
        base.OnActivate();

        patLamp.Activate();
    }
}
