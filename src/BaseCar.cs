/*
 * An enemy car obstacle. Awake gathers its child lights, activation shows them, and launching or a
 * barrier hit hides them before the base behaviour runs. Start picks a random texture from the
 * current stage's enemy table when its spawner type has colour variations, and a near-miss trigger
 * plays the horn.
 */
using UnityEngine;
using Dralavel;

public class BaseCar : Obstacle
{

	#region Inspector params

	[SerializeField] private AudioClip hornSound;

    #endregion
    private ObstacleLight[] lights;

	[SerializeField] private Vector3 initScale;

	/// <summary>
	/// おとり車か？
	/// </summary>
	private bool isTowCoin;

    private const string AchievementKey = "BlowUpCarCount";

    protected override void Awake()
	{
		base.Awake();
		lights = GetComponentsInChildren<ObstacleLight>();
	}

	private void Start() {
		SetUp();
	}

	protected override void OnActivate()
	{
		base.OnActivate();

		for (var i = 0; i < lights.Length; i++) lights[i].Show();
	}

	public override void Lanch()
	{
		for (var i = 0; i < lights.Length; i++) lights[i].Hide();

		base.Lanch();
	}

	protected virtual void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.CompareTag("NearMissArea"))
		{
			SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, hornSound, SoundManager.Space.TwoD, 0, 0.5f);
		}
	}

	public override void OnCrashBarrier(Vector3 centerPos)
	{
		for (var i = 0; i < lights.Length; i++) lights[i].Hide();
		base.OnCrashBarrier(centerPos);
	}

	/// <summary>
	/// Builds the visible model as a child tagged and layered Obstacle, which is what
	/// BarrierEffect's trigger checks for, and makes it the car's mapModel. Its box collider is
	/// narrowed by 0.01 on x.
	/// </summary>
	protected void UpdateModel(GameObject prefab)
	{
		var go = Instantiate(prefab);

		go.name = "Model";
		go.tag = "Obstacle";
		go.layer = LayerMask.NameToLayer("Obstacle");
		go.transform.SetParent(transform);
		go.transform.localScale = initScale;
		var col = go.AddComponent<BoxCollider>();
		var s = col.size;
		s.x -= 0.01f;
		col.size = s;
		mapModel = go.AddComponent<MapModel>();
	}

	private void SetUp() {
		var thisStageManager = (ThisStageManager)SingletonMonoBehaviour<StageManager>.Instance;
		var info = thisStageManager.CurrentEnemyTable.GetEnemyInfo(MySpawnerType);
		// With no entry for this spawner type, or no colour variations, the current texture stays.
		if (info == null) return;
		if (!info.HasColorVariation) return;
		mapModel.UpdateMaterialTexture(info.GetRandomTexture());
	}
}
