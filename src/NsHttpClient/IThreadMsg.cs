/*
 * Queued message that exposes the LinkedListNode holding it, which allows constant-time removal,
 * and can run its call and be released.
 */
using System.Collections.Generic;

namespace NsHttpClient
{
    internal interface IThreadMsg
    {
        LinkedListNode<IThreadMsg> ListNode
        {
            get;
        }

        void DoCallMsg();
        void Release();
    }
}
