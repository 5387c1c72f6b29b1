/*
 * Callbacks that serialize an object to a JsonWriter, in untyped internal and generic public
 * forms.
 */
namespace LitJson
{
    internal delegate void ExporterFunc (object obj, JsonWriter writer);
    public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
}
