/*
 * Parameterless delegate that returns an IJsonWrapper when called.
 */
namespace LitJson
{
    public delegate IJsonWrapper WrapperFactory ();
}
