// Stand-in for the box's sign-in bridge com.valvobex.pay.orbbectv.ValvobexTvPayAdapter: signs in the local user.
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace AndroidSide
{
    [JavaClass("com.valvobex.pay.orbbectv.ValvobexTvPayAdapter")]
    public class ValvobexTvPayAdapter
    {
        // Answers go to this GameObject by name, as UnitySendMessage delivers them.
        public const string Receiver = "ValvobexPayRoot";

        static object context;
        static string user;
        static string token;

        static ValvobexTvPayAdapter()
        {
            Engine.Resetting += () => { context = null; user = null; token = null; };
        }

        public static void init(object activity, string id)
        {
            context = activity;
            Debug.Log("ValvobexTvPayAdapter.init " + id);
        }

        public static bool isAccount()
        {
            return token != null;
        }

        public static void logIn()
        {
            AnswerLogin(context != null);
        }

        // Signs in this machine's user (a fresh token per sign-in) and answers LoginCallback with
        // the account, or "0" (no account) when the calling side was never set up.
        internal static void AnswerLogin(bool ready)
        {
            if (!ready)
            {
                Engine.SendMessage(Receiver, "LoginCallback", "0");
                return;
            }
            if (token == null)
            {
                user = Environment.UserName;
                token = Guid.NewGuid().ToString("N");
            }
            var account = new Dictionary<string, string> { { "username", user }, { "token", token } };
            Engine.SendMessage(Receiver, "LoginCallback", JsonMapper.ToJson(account));
        }
    }
}
