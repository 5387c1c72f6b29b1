/*
 * Listener status values from none and waiting through doing and done, plus error and closed, each
 * with an explicit int.
 */
namespace NsHttpClient
{
    //列表状态
    public enum HttpListenerStatus
    {
        hsNone = 0,
        hsError = 1,
        hsWating = 2,
        hsDoing = 3,
        hsDone = 4,
        hsClosed = 5,
    }
}
