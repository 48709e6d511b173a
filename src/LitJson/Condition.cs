/*
 * Internal LitJson states that tell apart array, object, property and value positions.
 */
namespace LitJson
{
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
