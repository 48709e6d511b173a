/*
 * Moves a tail-light object within its parent's space and switches all of its child sprites on or
 * off together.
 */
using UnityEngine;

public class TailLight : MonoBehaviour
{
    private SpriteRenderer[] lights;

    /// <summary>
    /// Sprites are collected once here, so children added later are not switched.
    /// </summary>
    private void Awake()
    {
        lights = GetComponentsInChildren<SpriteRenderer>();
    }

    public void UpdatePosition(Vector3 newPos)
    {
        transform.localPosition = newPos;
    }

    public void UpdateState(bool isShow)
    {
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].enabled = isShow;
        }
    }
}
