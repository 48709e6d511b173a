/*
 * Delegates that convert a JSON-read input to another value: untyped for internal use, generic for
 * public callers.
 */
namespace LitJson
{
    internal delegate object ImporterFunc(object input);

    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
}
