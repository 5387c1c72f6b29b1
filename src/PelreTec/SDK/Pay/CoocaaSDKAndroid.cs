/*
 * Coocaa variant of the Android payment bridge. SetupParam sets the adapter class name and calls
 * InitCoocaaSDK with the Unity context. Pay converts the inherited map to a Java HashMap and calls
 * Java Pay.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelreTec.SDK.Pay {
    public class CoocaaSDKAndroid : BaseSDKAndroid {
        public override void SetupParam() {
            androidAdapterName = "com.valvobex.sdk.coocaa.CoocaaAdapter";
            Debug.Log("SDKInit----------");
            UnityToAndroidUnility.SDKInstace.CallStatic("InitCoocaaSDK", UnityToAndroidUnility.Context);
        }
        override public void Pay(ProductInfoData data) {
            Dictionary<string, string> values = ParseDataToMap(data);
            Debug.Log("CoocaaSDKAndroid -----------Pay " + data);
            Debug.Log("CoocaaSDKAndroid -----------Pay " + values["appcode"]);
            UnityToAndroidUnility.SDKInstace.CallStatic("Pay", UnityToAndroidUnility.ToJavaHashMap(values));
        }
    }
}
