/*
 * Ali variant of the Android payment bridge: SetupParam only records the Java adapter class name,
 * and Pay writes the product id and a marker line to the Unity log.
 */
using UnityEngine;

namespace PelreTec.SDK.Pay {
    public class AliPaySDKAndroid : BaseSDKAndroid {
        public  string Appkey = "YOUR_ALI_APP_KEY"; //根据自己的参数修改Appkey
        public  string AppSecret = "YOUR_ALI_APP_SECRET"; //根据自己的参数修改备注

        public override void SetupParam() {
            androidAdapterName = "com.valvobex.pay.alitv.AliTvPayAdapter";
        }
        override public void Pay(ProductInfoData data) {
            Debug.Log("ali pay2 -------" + data.id);
            Debug.Log("ALISDKAndroid -----------Pay ");
        }
    }
}
