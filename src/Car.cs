/*
 * Car type that only hands its setup to the base car.
 */
using Dralavel;
using UnityEngine;

public class Car : BaseCar
{
  protected override void Awake()
  {
    base.Awake();
  }
}
