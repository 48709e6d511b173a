/*
 * Tints a car's head or back light sprite once on Awake, using the current environment's colours.
 * Show and Hide toggle its renderer.
 */
using UnityEngine;
using Dralavel;

public class ObstacleLight : MonoBehaviour
{
    public enum LightType
    {
        Head,
        Back
    }

    [SerializeField]
    private LightType type;
    private SpriteRenderer lightRenderer;

    /// <summary>
    /// Needs a SpriteRenderer on the same object and an EnvironmentManager instance ready when this
    /// wakes.
    /// </summary>
    private void Awake()
    {
        lightRenderer = GetComponent<SpriteRenderer>();
        Init();
    }
    private void Init()
    {

        switch (type)
        {
            case LightType.Head:
                lightRenderer.color = SingletonMonoBehaviour<EnvironmentManager>.Instance.myEnvironment.ObstacleHeadLightColor;
                break;

            case LightType.Back:
                lightRenderer.color = SingletonMonoBehaviour<EnvironmentManager>.Instance.myEnvironment.ObstacleBackLightColor;
                break;
        }
    }


    public void Show()
    {
        lightRenderer.enabled = true;
    }
    public void Hide()
    {
        lightRenderer.enabled = false;
    }
}
