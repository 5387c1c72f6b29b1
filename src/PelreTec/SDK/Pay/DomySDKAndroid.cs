/*
 * Domy variant of the Android payment bridge. SetupParam names the Domy adapter and calls
 * InitDomySDK with the Unity context. Pay builds its map through the overriding ParseDataToMap and
 * writes each key and value to the error log.
 */
using System.Collections.Generic;
using UnityEngine;
namespace PelreTec.SDK.Pay
{
    public class DomySDKAndroid : BaseSDKAndroid
    {
        public string PartnerId = "YOUR_PARTNER_ID";
        public string PartnerKey = "YOUR_PARTNER_KEY";
        public string PackageName = "com.valvobex.OpelBook";
        public override void SetupParam()
        {
            androidAdapterName = "com.valvobex.sdk.domy.DomyAdapter";
            Debug.Log("setupParam----------------  " + androidAdapterName);
            UnityToAndroidUnility.SDKInstace.CallStatic("InitDomySDK", UnityToAndroidUnility.Context);
        }

        public override void Pay(ProductInfoData data)
        {
            Dictionary<string, string> values = ParseDataToMap(data);
            Debug.Log("DomySDKAndroid -----------Pay ");
            foreach (KeyValuePair<string,string> item in values)
            {
                Debug.LogError("key: "+item.Key+"   Value: "+item.Value);
            }
        }

        protected override Dictionary<string, string> ParseDataToMap(ProductInfoData data)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            return values;
        }
    }
}
