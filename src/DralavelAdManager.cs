/*
 * Singleton that parents itself under the manager group on Awake and provides a fixed set of
 * ad-related key strings.
 */
using Dralavel;

public class DralavelAdManager : SingletonMonoBehaviour<DralavelAdManager>
{
    private const float interval = 30f;

    private const string LevelClearKey = "LevelClear";
    private const string CrashKey = "Crashed";
    private const string SubmergedKey = "Submerged";
    private const string FrameOutKey = "FrameOut";
    private const string AddCoinKey = "AddCoin";
    private const string MoreCoinKey = "MoreCoin";
    private const string NewColorKey = "NewColor";

    /// <summary>
    /// Each property returns its private constant unchanged, so callers read the keys only through
    /// these getters.
    /// </summary>
    public string GetLevelClearKey { get { return LevelClearKey; } }
    public string GetCrashKey { get { return CrashKey; } }
    public string GetSubmergedKey { get { return SubmergedKey; } }
    public string GetFrameOutKey { get { return FrameOutKey; } }
    public string GetAddCoinKey { get { return AddCoinKey; } }
    public string GetMoreCoinKey { get { return MoreCoinKey; } }
    public string GetNewColorKey { get { return NewColorKey; } }

    protected override void Awake()
    {
        base.Awake();
        SetParent(GameStructure.Type.Manager);
    }

    public void Init(int adType)
    {

    }
}
