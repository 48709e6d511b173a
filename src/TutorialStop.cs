/*
 * A road piece for the tutorial pause. Once placed, its side road runs faster and spawns often.
 * OnRelease, called when the pause ends, drops obstacles in range that are off screen and returns
 * to slower spawning.
 */
using System.Linq;
using UnityEngine;

public class TutorialStop : Road
{
    public bool IsReleased { get; set; }

    protected new void Awake()
    {
        base.Awake();
        IsReleased = false;
    }

    public void OnRelease()
    {
        IsReleased = true;

        var obstacle = Dralavel.ObjectSearcher.GetObject(Dralavel.ObjectSearcher.Form.Box, MyWorldPos, new Vector3(roadLength * 1.2f, 5f, roadWidth), LayerMask.GetMask("Obstacle"));

        var objects = obstacle.Select(n => { return n.GetComponent<Dralavel.MapModel>().MapObj; }).ToList();


        for (int i = 0; i < objects.Count; i++)
        {
            var view = Camera.main.WorldToViewportPoint(objects[i].MyWorldPos);

            // Viewport x outside -0.1 to 1.1 is off screen with a 10% margin. Only those obstacles
            // are removed, so none vanish in view.
            if (view.x < -0.1f || 1.1f < view.x)
            {
                objects[i].Deactivate();
            }
        }

        ((SideRoad)mySide).UpdateSpawnInterval(() => { return Random.Range(3.5f, 5.0f); });
    }

    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);

        ((SideRoad)mySide).UpdateSpeedRate(1.5f);
        ((SideRoad)mySide).UpdateSpawnInterval(() => { return Random.Range(0.5f, 0.8f); });
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        roadLength *= 0.8f;
    }
}
