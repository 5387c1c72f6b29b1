/*
 * Hisense variant of the Android payment bridge. It keeps the base adapter name, passes md5key
 * together with the Unity context to InitHisenseSDK, and sends the inherited id/name map to Java
 * Pay.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelreTec.SDK.Pay {
    public class HisenseSDKAndroid : BaseSDKAndroid {
        string md5key = "YOUR_HISENSE_MD5_KEY";
        public override void SetupParam() {
            base.SetupParam();
            Debug.Log("SDKInit----------");
            UnityToAndroidUnility.SDKInstace.CallStatic("InitHisenseSDK", UnityToAndroidUnility.Context, md5key);
        }
        override public void Pay(ProductInfoData data) {
            Dictionary<string, string> values = ParseDataToMap(data);
            UnityToAndroidUnility.SDKInstace.CallStatic("Pay", UnityToAndroidUnility.ToJavaHashMap(values));
            Debug.Log("CmSDKAndroid -----------Pay " + values);
        }
    }
}
