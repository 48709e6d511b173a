/// <summary>
/// タッチイベントの状態
/// </summary>
public enum TouchInfo
{
    /// <summary>
    /// 99 lies outside the UnityEngine.TouchPhase values, so None never equals a cast phase; the
    /// other members match TouchPhase numerically.
    /// </summary>
    None = 99,
    Began = (int)UnityEngine.TouchPhase.Began,
    Moved = (int)UnityEngine.TouchPhase.Moved,
    Stationary = (int)UnityEngine.TouchPhase.Stationary,
    Ended = (int)UnityEngine.TouchPhase.Ended,
    Canceled = (int)UnityEngine.TouchPhase.Canceled,
}
