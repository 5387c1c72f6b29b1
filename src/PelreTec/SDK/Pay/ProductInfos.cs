namespace PelreTec.SDK.Pay
{
    /// <summary>
    /// The product catalogue (resources/config/product_info_gartatia.json): {"products":[{...},...]}.
    /// </summary>
    public class ProductInfos
    {
        public ProductInfoData[] products;

        /// <summary>
        /// The product with this id, or null when the catalogue has none.
        /// </summary>
        public ProductInfoData GetData(string id)
        {
            if (products == null)
            {
                return null;
            }
            foreach (ProductInfoData data in products)
            {
                if (data != null && data.id == id)
                {
                    return data;
                }
            }
            return null;
        }
    }
}
