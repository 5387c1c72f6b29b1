using System;

namespace PelreTec.SDK.Pay
{
    /// <summary>
    /// One product; price is in fen (1/100 yuan), order is filled with the server's order number before paying.
    /// </summary>
    [Serializable]
    public class ProductInfoData
    {
        public string id;
        public string name;
        public string price;
        public string description;
        public string channel;
        public string order;
        public string extra;
    }
}
