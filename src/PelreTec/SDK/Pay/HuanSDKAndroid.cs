/*
 * Huan variant of the Android payment bridge. SetupParam sets the HWPay adapter name and calls
 * Java init with the Unity context. Pay reads six entries from the inherited map for the log and
 * then sends the map to Java Pay as a HashMap.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelreTec.SDK.Pay {
    public class HuanSDKAndroid : BaseSDKAndroid {
        public override void SetupParam() {
            androidAdapterName = "com.Valvobex.HuanWang.HWPay";
            Debug.Log("SDKInit----------");
            UnityToAndroidUnility.SDKInstace.CallStatic("init", UnityToAndroidUnility.Context);
        }
        override public void Pay(ProductInfoData data) {
            Dictionary<string, string> values = ParseDataToMap(data);

            Debug.Log("HuanSDKAndroid -----------Pay " + values["id"]);
            Debug.Log("HuanSDKAndroid -----------Pay " + values["name"]);
            Debug.Log("HuanSDKAndroid -----------Pay " + values["appKey"]);
            Debug.Log("HuanSDKAndroid -----------Pay " + values["notifyUrl"]);
            Debug.Log("HuanSDKAndroid -----------Pay " + values["price"]);
            Debug.Log("HuanSDKAndroid -----------Pay " + values["orderId"]);
            UnityToAndroidUnility.SDKInstace.CallStatic("Pay", UnityToAndroidUnility.ToJavaHashMap(values));
        }
    }
}
