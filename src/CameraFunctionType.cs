/// <summary>
/// Selects which camera effect to run, with ZOOM_IN as the default 0.
/// </summary>
public enum CameraFunctionType
{
    ZOOM_IN,    //ズームイン
    ZOOM_OUT,   //ズームアウト
    SHAKE,  //揺らす
}
