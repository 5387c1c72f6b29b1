/*
 * Manages a two-stage login and the purchase flow. The pay SDK login comes first: isAccount must
 * be true and a payToken must have arrived through LoginCallback. A game server login follows,
 * which yields gameToken and a day count; IsLogin needs both stages. Pay needs both logins, asks
 * the server for an orb_order and hands it to the SDK. PayCallback reports the outcome and then
 * polls pay_heart until the server returns the new day count. Init must run first: before it, the
 * SDK checks report logged out and login attempts do nothing.
 */
using DG.Tweening;
using LitJson;
using PelreZa.Network;
using PelreTec.SDK.Pay;
using System;
using UnityEngine;

public class ValvobexAccountManager : Singleton<ValvobexAccountManager> {

    /// <summary>
    /// Set by Init; while instance is null, IsPayLogin returns false and PayLogin returns at once.
    /// </summary>
    private AndroidJavaObject context;
    private AndroidJavaClass instance;

    private bool isGameLogin = false;

    private string macAddress;
    private string payToken;
    private string gameToken;
    private string userName;

    /// <summary>
    /// Copy of the day count from the last successful server login; -1 switches GetDays to the
    /// local PlayerPrefs flag.
    /// </summary>
    private int daysState = 0;
    private int days = 0;
    /// <summary>
    /// 是否正处于请求购买卡池中
    /// </summary>
    private bool isBuyCarding = false;

    /// <summary>
    /// Order number from the last buy_card reply; PayCallback and SendPayHeart use it, and a new
    /// purchase overwrites it.
    /// </summary>
    private string orb_order;
    private string productId;
    private int cardId;

    public static string APP_ID = "YOUR_APP_ID";
    public static string APP_KEY = "YOUR_APP_KEY";

    /// <summary>
    /// Request body for the server login; JsonMapper uses the field names as JSON keys. Inside this
    /// class this nested type hides the PelreTec.SDK.Pay type of the same name.
    /// </summary>
    public class ValvobexLoginInfo {
        public string username;
        public string token;
        public string appid;
        public string appkey;
        public string mac;
        public string channel;
    }

    /// <summary>
    /// Calling Init again adds both event handlers a second time, so each callback would then run
    /// twice.
    /// </summary>
    public void Init() {
        isGameLogin = false;
        ValvobexPayManager.Instance.payCallback += PayCallback;
        ValvobexPayManager.Instance.loginCallback += LoginCallback;

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        context = jc.GetStatic<AndroidJavaObject>("currentActivity");
        instance = new AndroidJavaClass("com.valvobex.pay.orbbectv.ValvobexTvPayAdapter");

        instance.CallStatic("init", context, APP_ID);
    }

    public bool IsPayLogin() {
        if (instance == null) {
            return false;
        }

        bool IsLogin = false;
        IsLogin = instance.CallStatic<bool>("isAccount");
        // payToken is set only in LoginCallback, so an account the SDK already holds counts as
        // logged out until that callback has run in this process.
        return IsLogin && !string.IsNullOrEmpty(payToken);
    }

    public void PayLogin() {
        if (instance == null) {
            return;
        }

        instance.CallStatic("logIn");
    }
    /// <summary>
    /// Returns the state from before any attempt; when it is false, Login is started and its result
    /// arrives later through callbacks, so the caller must check again.
    /// </summary>
    public bool CheckLogin() {

        var isLogin = IsLogin();
        if (!isLogin) {
            Login();
        }
        return isLogin;
    }
    /// <summary>
    /// Starts the first missing stage: the SDK login, whose callback then chains into
    /// GameServerLogin, or the server login directly.
    /// </summary>
    public void Login() {
        if (!IsPayLogin()) {
            PayLogin();
        } else {
            GameServerLogin();
        }
    }

    public bool IsLogin() {
        if (IsPayLogin()) {
            return IsGameLogin();
        }
        return false;
    }

    public bool IsGameLogin() {
        if (isGameLogin && !string.IsNullOrEmpty(gameToken)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A null data ends here and leaves the earlier user name and token in place.
    /// </summary>
    public void LoginCallback(object sender, AccountInfoData data) {
        if (data != null) {
            userName = data.username;
            payToken = data.token;
            GameServerLogin();
        }
    }
    /// <summary>
    /// 请求登录验证
    /// </summary>
    public void GameServerLogin() {
        RequestValvobexLogin(userName, GetPayToken(), APP_ID, APP_KEY, MacAddress, CHANNEL);
    }

    /// <summary>
    /// Never returns null; a null or empty payToken becomes string.Empty.
    /// </summary>
    private string GetPayToken() {
        if (string.IsNullOrEmpty(payToken)) {
            return string.Empty;
        }
        return payToken;
    }

    /// <summary>
    /// Example: a login reply with days -1 sets daysState to -1, so the result is 1 when
    /// PlayerPrefs holds the pay key written by PayCallback and 0 otherwise. With days 5 the result
    /// is 5. Before any login, both values are 0, so the result is 0.
    /// </summary>
    public int GetDays() {
        int limitDay = 0;
        if (daysState == -1) {
            limitDay = PlayerPrefs.HasKey("pay") ? 1 : 0;
        } else {
            limitDay = days;
        }
        Debug.Log("获取当前剩余天数为:" + limitDay);
        return limitDay;
    }

    public void RequestValvobexLogin(string username, string token, string appid, string appkey, string mac, string channel) {
        var info = new ValvobexLoginInfo {
            username = username,
            token = token,
            appid = appid,
            appkey = appkey,
            mac = mac,
            channel = channel,
        };

        var json = JsonMapper.ToJson(info);
        Debug.Log("ValvobexAccountManager - RequestValvobexLogin");
        // The reply is handled only if the load finished with a non-empty body; otherwise the
        // login state is left as it was.
        SingetonMono<WWWManager>.Instance.LoadByFormJson(OpelBookContext.OpelBookUrl + "/opelbook/login", (isDone, www) => {
            if (isDone) {
                if (www != null) {
                    var text = www.text;
                    Debug.Log("ValvobexAccountManager - RequestValvobexLogin:   response received");
                    if (!string.IsNullOrEmpty(text)) {
                        var jd = JsonMapper.ToObject(text);
                        if (int.Parse(jd["code"].ToString()) == 0) {       //正常登录成功
                            isGameLogin = true;
                            gameToken = jd["token"].ToString();
                            days = int.Parse(jd["days"].ToString());
                            daysState = days;

                            Debug.LogError("-----  登录成功  ------当前剩余有效天数:" + days);
                            // Negative day counts are clamped for Lua: days -1 is passed as 0,
                            // while daysState keeps -1.
                            LuaUtil.CallMethod("MainsCtrl", "InitLimitTime", new object[] { days > 0 ? days : 0 });
                        } else {
                            // Refused: the account stays signed out until the next CheckLogin asks again.
                            isGameLogin = false;
                        }
                    }
                }
            }
        }, json);

    }

    /// <summary>
    /// Channel name sent with the login, the buy_card request and each heartbeat.
    /// </summary>
    private string CHANNEL = "GARTATIA";

    /// <summary>
    /// If the login is missing, Login is started and this purchase is dropped, so the caller has to
    /// call Pay again once logged in.
    /// </summary>
    public void Pay(string productId, int cardId) {

        Debug.Log("ValvobexAccountManager - Pay:   productId - " + productId + "   :  cardId - " + cardId);

        if (!IsLogin()) {
            Login();
            return;
        }
        if (string.IsNullOrEmpty(gameToken)) {
            return;
        }

        // Only one buy_card request runs at a time. The callback clears the flag whatever the
        // outcome, so a Pay made while a request is open returns with nothing done.
        if (isBuyCarding) {
            return;
        }

        isBuyCarding = true;
        this.productId = productId;
        this.cardId = cardId;

        Debug.Log("ValvobexAccountManager - Pay:   Server_url - " + OpelBookContext.OpelBookUrl + "/opelbook/buy_card");
        Debug.Log("ValvobexAccountManager - Pay:   card - " + cardId + "    :  channel - " + CHANNEL);
        // The configured price string is parsed as a float and then truncated by the int cast
        // below: 600 stays 600, and 9.9 becomes 9.
        float price = float.Parse(ConfigManager.Instance.GetProductInfoData(this.productId).price);

        var payInfo = new OpelBookPayInfo(gameToken, CHANNEL, string.Empty, cardId, (int)price);
        SingetonMono<WWWManager>.Instance.LoadByFormJson(OpelBookContext.OpelBookUrl + "/opelbook/buy_card", (isDone, www) => {
            isBuyCarding = false;
            if (isDone) {
                var jd = JsonMapper.ToObject(www.text);
                if (int.Parse(jd["code"].ToJson()) == 0) {
                    orb_order = jd["orb_order"].ToString();
                    Debug.Log("ValvobexAccountManager - Pay:   productId - " + productId + "   : orb_order - " + orb_order);
                    PelreTec.SDK.Pay.ValvobexPayManager.Instance.Pay(productId, orb_order);
                }
            }
        }, JsonUtility.ToJson(payInfo));
    }
    /// <summary>
    /// JsonUtility needs this attribute and public fields; the field names become the JSON keys of
    /// the buy_card body.
    /// </summary>
    [Serializable]
    public class OpelBookPayInfo {
        //客户端用户令牌, 保存在本地
        public string token;
        //客户端渠道
        public string channel;
        //智享用户登陆账号, 如果存在则与token若不一致抛请求非法,  非必传
        public string username;
        //卡池id, 保存在客户端(需根据渠道作区分)
        public int card;
        //物品原价,取自物品配置表中的
        public int price;

        public OpelBookPayInfo(string token, string channel, string username, int card, int price) {
            this.token = token;
            this.channel = channel;
            this.username = username;
            this.card = card;
            this.price = price;
        }



    };
    /// <summary>
    /// 支付回调
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="resultData"></param>
    private void PayCallback(System.Object sender, OrderResultData resultData) {

        Debug.Log("ValvobexAccountManager - PayCallback:   1 ");

        // A null result and a result whose back field is not 1 take the same path: LuaHttpHelper
        // and UmengDataHelper both receive 2, and the success path below sends them 1.
        if (resultData == null) {
            LuaHttpHelper.SendOrderState(orb_order, 2);
            UmengDataHelper.SendOrder(2);
            return;
        }

        if (!resultData.back.Equals("1")) {
            LuaHttpHelper.SendOrderState(orb_order, 2);
            UmengDataHelper.SendOrder(2);
            Debug.Log("当贝支付，支付失败");
            return;
        }

        // Stays 1 until a heartbeat reply replaces it with the server's count.
        days = 1;
        LuaHttpHelper.SendOrderState(orb_order, 1);
        UmengDataHelper.SendOrder(1);
        float price = float.Parse(ConfigManager.Instance.GetProductInfoData(productId).price);
        // The price of the product stored by the last Pay is divided by 100 before it is sent to
        // analytics, e.g. 600 becomes 6.
        price= price / 100;
        UmengDataHelper.SendBuyPrice(price);
        LuaUtil.CallMethod("CtrlManager", "Remove", new object[] { "Shop" });

        // In local mode (daysState -1), this key makes later GetDays calls return 1.
        if (daysState == -1) {
            Debug.Log("本地流程");
            PlayerPrefs.SetString("pay", "1");
        } else {
            Debug.Log("服务器流程");
        }
        Debug.Log("ValvobexAccountManager - PayCallback:   2 ");

        heartIndex = 0;
        SendPayHeart();
    }
    /// <summary>
    /// Retry counter and limit for SendPayHeart: starting at 0 with a limit of 20, one run makes at
    /// most 21 requests, the first plus 20 retries.
    /// </summary>
    private int heartIndex = 0;
    private int heartNum = 20;

    /// <summary>
    /// 发送收费心跳包
    /// </summary>
    private void SendPayHeart() {
        Debug.Log("ValvobexAccountManager - SendPayHeart");
        Debug.Log("ValvobexAccountManager - SendPayHeart:   CHANNEL - " + CHANNEL + "   :  orb_order - " + orb_order);
        Debug.Log("ValvobexAccountManager - url:" + OpelBookContext.OpelBookUrl + "/opelbook/pay_heart?channel=" + CHANNEL + "&orb_order=" + orb_order);
        // A failed reply or a failed load sends the next request straight from inside this
        // callback, with no wait in this code.
        SingetonMono<WWWManager>.Instance.LoadByGet(OpelBookContext.OpelBookUrl + "/opelbook/pay_heart?token=" + gameToken + "&channel=" + CHANNEL + "&orb_order=" + orb_order, (isDone, www) => {
            Debug.Log("ValvobexAccountManager - SendPayHeart:   ResponseCode - " + www.text);
            if (isDone) {
                var jd = JsonMapper.ToObject(www.text);
                if (int.Parse(jd["code"].ToString()) == 0) {
                    Debug.Log("PaySucceed");
                    // On code 0 the server's day count replaces the 1 set by PayCallback and is
                    // pushed to Lua, and the retries stop.
                    days = int.Parse(jd["days"].ToJson());
                    LuaUtil.CallMethod("MainsCtrl", "ReFreshLimitTime", new object[] { days });
                } else {
                    Debug.Log("PayFailure:" + jd["code"].ToString());

                    if (heartIndex < heartNum) {
                        heartIndex++;
                        SendPayHeart();
                    }
                }
            } else {
                Debug.Log("PayFailure:" + www.text);
                if (heartIndex < heartNum) {
                    heartIndex++;
                    SendPayHeart();
                }
            }
        });
    }

    /// <summary>
    /// Looked up lazily and cached once it is non-empty; an empty result is looked up again on the
    /// next read.
    /// </summary>
    public string MacAddress {
        get {
            if (string.IsNullOrEmpty(macAddress)) {
                this.macAddress = NetworkBase.GetFirstMACAddress();
            }
            return macAddress;
        }
    }

    public string GetGameToken() {
        if (gameToken == null)
            return string.Empty;
        return gameToken;
    }




}
