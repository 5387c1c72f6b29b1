using System;

namespace PelreTec.SDK.Pay
{
    /// <summary>
    /// The signed-in account the sign-in bridge answers with.
    /// </summary>
    [Serializable]
    public class AccountInfoData
    {
        public string username;
        public string token;
    }
}
