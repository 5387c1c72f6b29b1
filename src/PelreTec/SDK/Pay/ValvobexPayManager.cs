/*
 * Singleton that connects game code to an Android SDK wrapper. Init creates the wrapper by
 * reflection, sets it up and loads the product config. Login and Pay pass requests on to the
 * wrapper, and PayCallback and LoginCallback parse JSON replies and raise the matching events.
 * Init must run before either Pay overload, because they call sdkAndroid without a null check.
 */
using System;
using LitJson;
using UnityEngine;

namespace PelreTec.SDK.Pay
{
	public class ValvobexPayManager
	{
		private static ValvobexPayManager _instance;

		public Action<bool> exitCallback;

		public BaseSDKAndroid sdkAndroid;

		private bool _isAndroid;

		public event EventHandler<AccountInfoData> loginCallback;

		public event EventHandler<OrderResultData> payCallback;

		public static ValvobexPayManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new ValvobexPayManager();
				}
				return _instance;
			}
		}

		public void Init()
		{
			Debug.Log("Init------------ GartaTiaSDKAndroid");
			// The type is resolved by name at runtime. Type.GetType searches only the calling
			// assembly and mscorlib for an unqualified name.
			sdkAndroid = (BaseSDKAndroid)Activator.CreateInstance(Type.GetType("PelreTec.SDK.Pay.GartaTiaSDKAndroid"));
			sdkAndroid.SetupParam();
			ConfigManager.Instance.LoadConfig();
		}

		public void Login()
		{
			if (sdkAndroid != null)
			{
				sdkAndroid.Login();
			}
		}

		public void Pay(string productId)
		{
			Debug.LogError("-------------Local PAY --------------");
			ProductInfoData productInfoData = ConfigManager.Instance.GetProductInfoData(productId);
			sdkAndroid.Pay(productInfoData);
		}

		public static string GetTimeStamp()
		{
			// Milliseconds since the Unix epoch in UTC. For example, one second after the epoch
			// gives "1000".
			return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds).ToString();
		}

		public void Pay(string productId, string param)
		{
			Debug.LogError("-------------Server PAY --------------");
			ProductInfoData productInfoData = ConfigManager.Instance.GetProductInfoData(productId);
			// The server-supplied param is written into the order field of the object that the
			// config lookup returned, before the object goes to the SDK.
			productInfoData.order = param;
			sdkAndroid.Pay(productInfoData);
		}

		public bool IsLogin()
		{
			if (sdkAndroid != null)
			{
				return sdkAndroid.IsLogin();
			}
			return false;
		}

		public void PayCallback(string jsonResult)
		{
			OrderResultData orderResultData = null;
			// A reply of "0" carries no data, so handlers receive null instead of parsed data.
			if (jsonResult != "0")
			{
				orderResultData = JsonMapper.ToObject<OrderResultData>(jsonResult);
			}
			if (this.payCallback != null)
			{
				this.payCallback(this, orderResultData);
			}
		}

		public void LoginCallback(string jsonResult)
		{
			AccountInfoData accountInfoData = null;
			// The same "0" rule applies here: listeners get a null account in that case.
			if (jsonResult != "0")
			{
				accountInfoData = JsonMapper.ToObject<AccountInfoData>(jsonResult);
			}
			if (this.loginCallback != null)
			{
				this.loginCallback(this, accountInfoData);
			}
		}
	}
}
