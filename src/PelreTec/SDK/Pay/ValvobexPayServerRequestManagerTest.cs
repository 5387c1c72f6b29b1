/*
 * Static client for the test and production game servers. A login posts the SDK account data and,
 * when the reply has code 0, stores the whole reply as the session. A server purchase needs both
 * the SDK login and that session; it posts the product id with a Basic Authorization header built
 * from the session token. On code 0 it hands the returned orb_order to ValvobexPayManager.Pay. All
 * state is static and shared by every caller, and nothing here clears the stored session.
 */
using System.Collections.Generic;
using PelreZa.HttpNetWork;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using LitJson;
using System;
namespace PelreTec.SDK.Pay
{
    public class ValvobexPayServerRequestManagerTest
    {
        /// <summary>
        /// The base URL is joined with a path constant below; isTest defaults to true, so callers
        /// get the test host unless they pass false.
        /// </summary>
        private static string Server_url = "https://game.example";
        private static string Server_testUrl="https://game-test.example";
        private static string Server_orbLogin = "/game/orb_login";
        private static string Server_buyGoods = "/qll/buy_goods";
        private static bool isCanRequest=true;
        private static CHANNEL channel;
        /// <summary>
        /// 服务器登录，所获得的token值，用于请求liveTv
        /// </summary>
        static ValvobexLoginInfo ValvobexUserLoginData;
        static string orb_order;
        /// <summary>
        /// The channel parameter shadows the static channel field, so this string is only sent as a
        /// form value and the field stays unchanged. The reply is handled later in the callback, so
        /// the session is not yet set when this method returns.
        /// </summary>
        public static void RequestValvobexLogin(string username,string token,string appid,string appkey,string mac,bool isTest=true,string sn = "", string channel = "")
        {

            HttpRequest req = new HttpRequest((isTest ? Server_testUrl : Server_url) + Server_orbLogin, HttpRequest.METHOND.POST, (httpresultdata) =>
            {
                Debug.Log(httpresultdata.Response.ResponseCode);
                // A non-200 reply is dropped without retry, so any earlier session stays in place.
                if (httpresultdata.Response.ResponseCode != 200)
                {
                    return;
                }

                var jd = JsonMapper.ToObject(httpresultdata.Response.Content);
                if (int.Parse(jd["code"].ToString()) == 0)
                {       //正常登录成功
                    // The reply is deserialized a second time into the typed class, so that token
                    // and username are available to RequestServerPay.
                    ValvobexUserLoginData = JsonMapper.ToObject<ValvobexLoginInfo>(httpresultdata.Response.Content);

                    Debug.Log("ValvobexLoginSucceed");
                    Debug.Log(ValvobexUserLoginData.username);
                }
                else
                {//重新登录
                    ValvobexPayManager.Instance.Login();
                }
            }, true);

            req.Param = new Dictionary<string, HttpParam>();

            req.Param.Add("username", new HttpParam(username));
            req.Param.Add("token", new HttpParam(token));
            req.Param.Add("appid", new HttpParam(appid));
            req.Param.Add("appkey", new HttpParam(appkey));
            req.Param.Add("mac", new HttpParam(mac));
            req.Param.Add("sn",new HttpParam(sn));
            req.Param.Add("channel",new HttpParam(channel));
            req.DoProcess(); //第一次前请求
        }
        public static void RequestServerPay(string id,bool isTest=true)
        {
            // The two checks run in order: first the SDK account, whose login is started before
            // returning, then the server session. If either check fails, no request is sent.
            if(!ValvobexPayManager.Instance.IsLogin())
            {
                ValvobexPayManager.Instance.Login();
                return;
            }
            if (!isLoginValvobexServer())
            {
                Debug.Log("no sign ValvobexAccount");
                return;
            }
            isCanRequest = false;

            HttpRequest req = new HttpRequest((isTest ? Server_testUrl : Server_url) + Server_buyGoods, HttpRequest.METHOND.POST, (httpresultdata) =>
            {
                Debug.Log("RequestServerPay:"+httpresultdata.Response.ResponseCode);
                Debug.Log("RequestServerPay:"+httpresultdata.Response.Content);
                isCanRequest = true;
                if(httpresultdata.Response.ResponseCode!=200)
                {
                    return;
                }
                var jd=JsonMapper.ToObject(httpresultdata.Response.Content);
                if(int.Parse(jd["code"].ToJson())==0)
                {
                    orb_order= jd["orb_order"].ToString();
                    Debug.Log("orb_order Get Succeed:"+orb_order);
                    // Sends the id given to this call and the server's order number to the SDK
                    // together.
                    ValvobexPayManager.Instance.Pay(id,orb_order);
                }
            }, true);

            // HTTP Basic credentials use the session token as the user name and an empty password.
            // For example, token abc becomes abc:, which gives the header Basic YWJjOg==. The
            // session is non-null here because of the check above.
            req.Head.Add("Authorization", "Basic "+Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(ValvobexUserLoginData.token+":")));//添 加请求头
            req.Param = new Dictionary<string, HttpParam>();
            req.Param.Add("id", new HttpParam(id));
            req.Param.Add("channel", new HttpParam(channel.ToString()));
            req.Param.Add("username", new HttpParam(ValvobexUserLoginData.username));
            req.DoProcess();
        }
        public static bool isLoginValvobexServer()
        {
            // True once a code-0 login reply has been stored; the class never resets it, so it
            // stays true for the rest of the process.
            return ValvobexUserLoginData == null ? false : true;
        }
        public static ValvobexLoginInfo GetValvobexLoginInfo()
        {
            // Returns null until a login reply with code 0 has arrived.
            return ValvobexUserLoginData;
        }
    }
}
