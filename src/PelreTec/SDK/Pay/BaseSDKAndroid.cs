/*
 * Base of the per-vendor Android payment bridges. A subclass overrides SetupParam to pick an
 * adapter class name and initialise its Java SDK. Pay then turns a ProductInfoData into a string
 * map through ParseDataToMap. The base Pay does nothing, and the base IsLogin always answers
 * false.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelreTec.SDK.Pay {
    public class BaseSDKAndroid {
        protected string androidAdapterName = string.Empty;

        public virtual void SetupParam() {
            androidAdapterName = "com.valvobex.sdk.gartatia.GartaTiaAdapter";
        }

        /// <summary>
        /// The default map holds exactly two entries, id and name, copied from the product; a null
        /// data throws NullReferenceException.
        /// </summary>
        protected virtual Dictionary<string, string> ParseDataToMap(ProductInfoData data) {
            Dictionary<string, string> values = new Dictionary<string, string>();
            values.Add("id", data.id.ToString());
            values.Add("name", data.name);
            return values;
        }
        public virtual void Login() {
            UnityToAndroidUnility.SDKInstace.CallStatic("Login");
        }

        public virtual void Pay(ProductInfoData data) { }
        public virtual bool IsLogin() { return false; }


    }
}
