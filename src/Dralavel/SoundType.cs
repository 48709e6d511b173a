/*
 * Sound category passed to SoundManager.Play, as Waterway does with SE for its splash.
 */
namespace Dralavel
{
    /// <summary>
    /// サウンドのタイプ
    /// </summary>
    public enum SoundType
    {
        SE,
        BGM,
    }
}
