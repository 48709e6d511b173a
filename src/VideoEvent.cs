/// <summary>
/// ビデオ視聴後に実行する処理
/// </summary>
public enum VideoEvent
{
    /// <summary>
    /// None is 0, so an unset value runs nothing after the video.
    /// </summary>
    None,           //何も起こらない
    EarnCoin,       //成功画面に遷移
    ContinueGame,   //コンティニューを表示
    NewColorCar,    //新しい色の車を購入
}
