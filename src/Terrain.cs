/*
 * Applies the current environment colour to this object's material, the scene fog and the main
 * camera background, on Awake or whenever Init is called again.
 */
using UnityEngine;
using Dralavel;

public class Terrain : MonoBehaviour
{
    private void Awake()
    {
        Init();
    }

    // 色設定する
    public void Init()
    {
        // sharedMaterial is the material asset itself, so every renderer using it changes colour,
        // not only this one.
        Material floorMaterial = GetComponent<Renderer>().sharedMaterial;
        EnvironmentManager environment = EnvironmentManager.Instance;
        floorMaterial.SetColor("_Color", environment.CurrentColor);
        RenderSettings.fogColor = environment.CurrentColor;
        Camera.main.backgroundColor = environment.CurrentColor;
    }
}
