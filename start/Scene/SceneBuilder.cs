// Builds the main scene from the project's classes: placeholder until the scene lands.
using UnityEngine;

public static class SceneBuilder
{
    public static void Boot()
    {
        Engine.SceneBuilder = Build;
        Build();
    }

    public static void Build()
    {
    }
}
