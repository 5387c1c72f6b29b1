/*
 * Lists the operations an event access can take: None, Add and Sub.
 */
namespace LuaInterface
{
    public enum EventOp
    {
        None,
        Add,
        Sub
    }
}
