using System;

namespace PelreTec.SDK.Pay
{
    /// <summary>
    /// The billing bridge's answer to a payment; back is "1" when the order was paid.
    /// </summary>
    [Serializable]
    public class OrderResultData
    {
        public string back;
    }
}
