// Stand-in for the store's billing bridge com.valvobex.sdk.gartatia.GartaTiaAdapter: every payment ends unpaid
// unless a test has called SetNextPaid() for the next one.
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine;

namespace AndroidSide
{
    [JavaClass("com.valvobex.sdk.gartatia.GartaTiaAdapter")]
    public class GartaTiaAdapter
    {
        static object context;
        static bool nextPaid;

        static GartaTiaAdapter()
        {
            Engine.Resetting += () => { context = null; nextPaid = false; };
        }

        // Test-only switch: the next Pay call (and only that one) is answered as paid.
        public static void SetNextPaid()
        {
            nextPaid = true;
        }

        public static void InitGartaTiaSDK(object activity)
        {
            context = activity;
        }

        public static void Login()
        {
            ValvobexTvPayAdapter.AnswerLogin(context != null);
        }

        // Answers PayCallback with {"back":..,"order":..}: "1" only for a well-formed request
        // (product id, positive price) after SetNextPaid, else "0".
        public static void Pay(HashMap request)
        {
            bool paid = nextPaid;
            nextPaid = false;
            string pid = request == null ? null : request.get("PID") as string;
            string price = request == null ? null : request.get("Pprice") as string;
            string order = request == null ? null : request.get("order") as string;
            double value;
            if (context == null || string.IsNullOrEmpty(pid)
                || !double.TryParse(price, NumberStyles.Float, CultureInfo.InvariantCulture, out value) || value <= 0)
            {
                paid = false;
            }
            Debug.Log("GartaTiaAdapter.Pay " + pid + " " + price + " order " + order + (paid ? ": paid" : ": not paid"));
            var result = new Dictionary<string, string> { { "back", paid ? "1" : "0" }, { "order", order } };
            Engine.SendMessage(ValvobexTvPayAdapter.Receiver, "PayCallback", JsonMapper.ToJson(result));
        }
    }
}
