/// <summary>
/// Tells whether a map object is 3D or 2D.
/// </summary>
public enum MapObjType
{
    ThreeD,
    TwoD,
}
