/*
 * Holds the reply of the game server login. JsonMapper fills it by matching JSON keys to these
 * public field names, so a renamed field no longer receives its value.
 */
namespace PelreTec.SDK.Pay {
    /// <summary>
    /// 服务器登录，所获得的token值，用于请求liveTv
    /// </summary>
    public class ValvobexLoginInfo {
        /// <summary>
        /// 请求状态，0是OK
        /// </summary>
        public int code;
        public string token;
        /// <summary>
        /// 1是正常登录，2是token过期需要重新登录
        /// </summary>
        public int login;
        public string nickname;
        public string avatar;
        public string avatar_large;
        public int sex;
        public string username;
    }
}
