/*
 * Internal LitJson context kinds: inside an array or object, property position, or value.
 */
namespace LitJson
{
    internal enum Condition
    {
        InArray, InObject, NotAProperty, Property, Value
    }
}
