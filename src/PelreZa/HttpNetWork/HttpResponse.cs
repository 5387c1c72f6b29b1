/*
 * Holds one reply's status code, header text and body; RequestID starts at -1.
 */
using UnityEngine;
namespace PelreZa.HttpNetWork
{
    public class HttpResponse
    {
        public int ResponseCode;
        public int RequestID = -1;

        public string Head = string.Empty;
        public string Content = string.Empty;
    }
}
