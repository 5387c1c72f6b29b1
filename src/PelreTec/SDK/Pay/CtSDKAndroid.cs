/*
 * Bridge variant that names the Egame adapter, initialises it through InitEgameSDK with the Unity
 * context, and passes the inherited id/name map to Java Pay as a HashMap.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelreTec.SDK.Pay {
    public class CtSDKAndroid : BaseSDKAndroid {
        public override void SetupParam() {
            androidAdapterName = "com.valvobex.sdk.Egame.EgameAdapter";
            Debug.Log("SDKInit----------");
            UnityToAndroidUnility.SDKInstace.CallStatic("InitEgameSDK", UnityToAndroidUnility.Context);
        }
        override public void Pay(ProductInfoData data) {
            Dictionary<string, string> values = ParseDataToMap(data);
            Debug.Log("CtSDKAndroid -----------Pay " + data);
            UnityToAndroidUnility.SDKInstace.CallStatic("Pay", UnityToAndroidUnility.ToJavaHashMap(values));
        }
    }

}
