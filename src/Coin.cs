/*
 * A pooled coin put out by a CoinSpawner. A big coin is twice the size and pays more. StartTrack
 * makes it trail a car at a fixed offset: it stays where the car crashed, and goes back to the pool
 * when the car does. When the player's car touches its trigger it pays its value into the run's
 * coins (committed when the level ends), plays the coin effect and sound, tells its spawner and
 * goes back to the pool.
 */
using Dralavel;
using UnityEngine;

public class Coin : MapObject
{
    public enum Type
    {
        Normal,
        Big,
    }

    private const int NormalValue = 1;
    private const int BigValue = 5;

    [SerializeField] private AudioClip getSound;

    private CoinSpawner mySpawner;
    private Type myType;
    private Vector3 initScale;

    private Obstacle trackTarget;
    private Vector3 trackOffset;

    protected override void Awake()
    {
        base.Awake();
        initScale = MyScale;
    }

    public void Activate(CoinSpawner spawner, Type type)
    {
        mySpawner = spawner;
        myType = type;
        trackTarget = null;
        MyScale = type == Type.Big ? initScale * 2f : initScale;
    }

    public void StartTrack(Obstacle target, Vector3 offset)
    {
        trackTarget = target;
        trackOffset = offset;
        MoveWorldPos(target.MyWorldPos + offset);
    }

    private void LateUpdate()
    {
        if (trackTarget == null)
        {
            return;
        }
        if (!trackTarget.gameObject.activeInHierarchy)
        {
            Deactivate();
            return;
        }
        if (trackTarget.IsCrash)
        {
            trackTarget = null;
            return;
        }
        MoveWorldPos(trackTarget.MyWorldPos + trackOffset);
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (coll.CompareTag("Player"))
        {
            Collect();
        }
    }

    private void Collect()
    {
        bool isBig = myType == Type.Big;
        MoneyManager.Instance.EarnOnView(isBig ? BigValue : NormalValue);

        BaseEffect effect = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(isBig ? SpawnerType.BigCoinEffect : SpawnerType.CoinEffect).GetComponent<BaseEffect>();
        effect.PlayEffect(MyWorldPos);
        SoundManager.Instance.Play(SoundType.SE, getSound);

        mySpawner.OnCollect();
        Deactivate();
    }
}
