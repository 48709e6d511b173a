/*
 * Picks which screen dimension, height or width, serves as the reference when scaling.
 */
namespace Dralavel
{
    public enum AdaptRatio
    {
        Height,  // 高さを基準にする
        Width,   // 幅を基準にする
    }
}
