/*
 * Baofeng variant of the Android payment bridge. SetupParam sets the adapter class name and then
 * calls the Java Init with the Unity context. Pay builds its map through its own ParseDataToMap,
 * writes each key and value to the error log, and passes the map to Java Pay as a HashMap. IsLogin
 * asks Java IsLogin directly.
 */
using System.Collections.Generic;
using UnityEngine;
namespace PelreTec.SDK.Pay
{
    public class BaoFengSDKAndroid:BaseSDKAndroid
    {
        public override void SetupParam()
        {
            androidAdapterName = "com.valvobex.baofengtv.BaoFengAdapter";
            Debug.Log("setupParam----BaoFengSDKAndroid------------  " + androidAdapterName);
            UnityToAndroidUnility.SDKInstace.CallStatic("Init", UnityToAndroidUnility.Context);
        }

        public override void Pay(ProductInfoData data)
        {
            Dictionary<string, string> values = ParseDataToMap(data);
            Debug.Log("BAOFENGSDKAndroid -----------Pay ");
            foreach (KeyValuePair<string, string> item in values)
            {
                Debug.LogError("key: " + item.Key + "   Value: " + item.Value);
            }

            UnityToAndroidUnility.SDKInstace.CallStatic("Pay", UnityToAndroidUnility.ToJavaHashMap(values));
        }
        protected override Dictionary<string, string> ParseDataToMap(ProductInfoData data)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            return values;
        }
        /// <summary>
        /// Queries the Java side on every call; nothing is cached in C#, so two calls can return
        /// different values.
        /// </summary>
        public override bool  IsLogin()
        {
            bool  isLogin = false;
            isLogin = UnityToAndroidUnility.SDKInstace.CallStatic<bool>("IsLogin");
            Debug.Log("BAOFENGSDKAndroid -----------IsLogin " + isLogin);
            return isLogin;
        }
    }
}
