/*
 * Bridge variant with its own product mapping. SetupParam names the GartaTia adapter and calls
 * InitGartaTiaSDK with the Unity context. Pay builds a seven-entry map, logs each pair, and hands
 * the map to Java Pay as a HashMap.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelreTec.SDK.Pay {
    //当贝
    public class GartaTiaSDKAndroid : BaseSDKAndroid {
        public override void SetupParam() {
            androidAdapterName = "com.valvobex.sdk.gartatia.GartaTiaAdapter";
            Debug.Log("setupParam----------------  " + androidAdapterName);
            UnityToAndroidUnility.SDKInstace.CallStatic("InitGartaTiaSDK", UnityToAndroidUnility.Context);
        }

        public override void Pay(ProductInfoData data) {
            Dictionary<string, string> values = ParseDataToMap(data);
            Debug.Log("GartaTiaSDKAndroid -----------Pay ");
            foreach (KeyValuePair<string, string> item in values) {
                Debug.LogError("key: " + item.Key + "   Value: " + item.Value);
            }

            Debug.Log("GartaTiaSDKAndroid -----------payFromServer");
            UnityToAndroidUnility.SDKInstace.CallStatic("Pay", UnityToAndroidUnility.ToJavaHashMap(values));
        }
        /// <summary>
        /// Copies seven ProductInfoData fields under the keys PID, Pname, Pprice, Pdesc, Pchannel,
        /// order and extra. The keys are distinct literals, so Add cannot throw for a duplicate.
        /// Dictionary accepts null values, so an unset field is passed on as null rather than
        /// dropped.
        /// </summary>
        protected override Dictionary<string, string> ParseDataToMap(ProductInfoData data) {
            Dictionary<string, string> values = new Dictionary<string, string>();
            values.Add("PID", data.id);
            values.Add("Pname", data.name);
            values.Add("Pprice", data.price);
            values.Add("Pdesc", data.description);
            values.Add("Pchannel", data.channel);
            values.Add("order", data.order);
            values.Add("extra", data.extra);
            return values;
        }
    }
}
