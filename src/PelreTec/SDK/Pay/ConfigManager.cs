/*
 * Lazily created singleton that loads a product JSON text resource through ResourceMgr, parses it
 * with LitJson into ProductInfos, and looks products up by id. A lookup loads the config first if
 * nothing has been parsed yet.
 */
using LitJson;
using UnityEngine;

namespace PelreTec.SDK.Pay
{
	public class ConfigManager
	{
		private static ConfigManager _instance;

		private ProductInfos product;

		public static ConfigManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new ConfigManager();
				}
				return _instance;
			}
		}

		public void LoadConfig()
		{
			try
			{
				string text = Singleton<ResourceMgr>.Instance.LoadText("resources/config/product_info_gartatia.json", ResourceCacheType.rctRefAdd);
				Debug.Log("product:" + text);
				product = JsonMapper.ToObject<ProductInfos>(text);
			}
			catch (System.Exception ex)
			{
				// Errors are only logged, so product keeps its previous value, and a later lookup
				// with a null product tries the load again.
				Debug.LogError("product load failure:" + ex);
			}
		}

		public ProductInfoData GetProductInfoData(string productId)
		{
			if (product == null)
			{
				LoadConfig();
			}
			return product.GetData(productId);
		}
	}
}
