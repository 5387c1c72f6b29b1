/*
 * Letv variant of the Android payment bridge. SetupParam names the Letv adapter and calls
 * InitLetvSDK with the Unity context. Pay sends the inherited id/name map to Java Pay. IsLogin
 * returns the boolean from Java IsLogin on every call, without caching it.
 */
using System.Collections.Generic;
using UnityEngine;
namespace PelreTec.SDK.Pay
{
    public class LetvSDKAndroid:BaseSDKAndroid {
        public override void SetupParam()
        {
            androidAdapterName = "com.valvobex.sdk.letv.LetvAdapter";
            Debug.Log("setupParam----------------  " + androidAdapterName);
            UnityToAndroidUnility.SDKInstace.CallStatic("InitLetvSDK", UnityToAndroidUnility.Context);
        }

        public override void Pay(ProductInfoData data)
        {
            Dictionary<string, string> values = ParseDataToMap(data);
            UnityToAndroidUnility.SDKInstace.CallStatic("Pay", UnityToAndroidUnility.ToJavaHashMap(values));
            Debug.Log("LetvSDKAndroid -----------Pay " + values);
        }
        public override bool IsLogin()
        {
            bool isLogin = false;
            isLogin = UnityToAndroidUnility.SDKInstace.CallStatic<bool>("IsLogin");
            Debug.Log("LetvSDKAndroid -----------IsLogin " + isLogin);
            return isLogin;
        }
    }
}
