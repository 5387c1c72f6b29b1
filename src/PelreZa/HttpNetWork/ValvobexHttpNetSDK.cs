/*
 * Callback type for HTTP responses that receives only an int handle.
 */
namespace PelreZa.HttpNetWork
{
    public delegate void ResponseFuncCallBack(int Handle);
}
