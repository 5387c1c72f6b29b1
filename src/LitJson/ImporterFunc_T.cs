/*
 * Callbacks that convert a JSON-read input to a target value, in untyped internal and generic
 * public forms.
 */
namespace LitJson
{
    internal delegate object ImporterFunc (object input);
    public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
}
