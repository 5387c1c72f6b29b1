/*
 * Test MonoBehaviour for the payment flow. In Start it subscribes to the pay and login events of
 * ValvobexPayManager. It maps keys and mouse buttons to an SDK payment, a server payment or
 * quitting, and writes each result, stamped with the current time, into the two Text fields.
 */
using PelreTec.SDK.Pay;
using System;
using UnityEngine;
using UnityEngine.UI;
public class TestPayScripts : MonoBehaviour
{
    public Text txt;
    public Text logintxt;
    public string productId;
    // Use this for initialization
    void Start ()
    {
        ValvobexPayManager.Instance.payCallback += PayResult;
        ValvobexPayManager.Instance.loginCallback += LoginResult;
    }
	private void Update()
    {
		// The checks are independent, so a left arrow and a left click in the same frame start two
		// payments.
		if(Input.GetKeyDown(KeyCode.LeftArrow) )
        {
            Pay();
        }
         if (Input.GetKeyDown(KeyCode.RightArrow) )
        {
            ServerPay();
        }
        if(Input.GetMouseButtonDown(0))
        {
            Pay();
        }
        if(Input.GetKeyDown(KeyCode.Escape)|| Input.GetMouseButtonDown(2))
        {
            Application.Quit();
        }
    }
    //方舟支付
    public void Pay()
    {
        ValvobexPayManager.Instance.Pay("1");
    }
    //服务器支付
    public void ServerPay()
    {
        // Goes to the test server with product 2; without both the SDK login and the server login,
        // no request is sent.
        ValvobexPayServerRequestManagerTest.RequestServerPay("2", true);
    }
    public void PayResult( object sender, OrderResultData d)
    {
        if(txt!=null )
        {
            // A null result is shown as a failure; any non-null result is shown as success, with
            // its JSON.
            if (d == null)
            {
                txt.text = DateTime.Now + "支付失败";
            }
            else
                txt.text = DateTime.Now+"\n支付成功:" + JsonUtility.ToJson(d);
        }
    }
    public void LoginResult(System.Object sender, AccountInfoData data)
    {
        if (logintxt != null)
        {
            logintxt.text= DateTime.Now + "\n登录信息:" + JsonUtility.ToJson(data);
        }
    }
    void OnDestroy()
    {
        ValvobexPayManager.Instance.payCallback -= PayResult;
    }
}
