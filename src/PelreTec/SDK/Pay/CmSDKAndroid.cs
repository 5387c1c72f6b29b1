/*
 * Bridge variant that keeps the base adapter name. It initialises its Java SDK through InitCmSDK
 * with the Unity context, sends the inherited id/name map to Java Pay, and can ask Java to exit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelreTec.SDK.Pay {
    //移动
    public class CmSDKAndroid : BaseSDKAndroid {
        /// <summary>
        /// Passed unchanged as the argument of the Java exit call; nothing in this class changes it
        /// from 0.
        /// </summary>
        int bshowExit = 0;
        public override void SetupParam() {
            base.SetupParam();
            Debug.Log("SDKInit----------");
            UnityToAndroidUnility.SDKInstace.CallStatic("InitCmSDK", UnityToAndroidUnility.Context);
        }
        override public void Pay(ProductInfoData data) {
            Dictionary<string, string> values = ParseDataToMap(data);
            UnityToAndroidUnility.SDKInstace.CallStatic("Pay", UnityToAndroidUnility.ToJavaHashMap(values));
            Debug.Log("CmSDKAndroid -----------Pay " + values);
        }
        public void handlerExit() {

            UnityToAndroidUnility.SDKInstace.CallStatic("exit", bshowExit);
        }
    }
}
