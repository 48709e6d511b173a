/*
 * Air space floor whose side road runs with a random 1.5–4 interval.
 */
using UnityEngine;

public class Road : AirSpace
{
	protected override void Place (LevelTable.Floor floorInfo)
	{
		base.Place (floorInfo);
		((SideRoad) mySide).Activate (this, () => Random.Range (1.5f, 4f));
	}

	public override void OnCrash ()
	{
		this.mySide.OnCrash ();
	}
}
