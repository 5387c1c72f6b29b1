/*
 * Static entry points that Lua calls for statistics, reading records, payment and server URL
 * queries. The Send*Info classes are turned into JSON bodies by LitJson and posted through
 * WWWManager.LoadByFormJson to paths under OpelBookContext.OpelBookUrl; five of them carry the
 * device MAC address. Login-gated methods attach the game token from ValvobexAccountManager and
 * return quietly when not logged in. Replies are parsed and passed to SerializeHelper, UrlManager
 * or Lua functions, while the two URL queries use HttpRequest against OpelBookContext.AppUrl
 * instead.
 */
using UnityEngine;
using PelreZa.HttpNetWork;
using LitJson;
using System;

/// <summary>
/// JsonMapper.ToJson writes public fields under their own names, so renaming a field here changes
/// the key the server receives.
/// </summary>
public class SendReadBookInfo
{
	public string token;
	public int bookid;
}

public class SendEyeModeInfo
{
	public string mac;
	public int state;

	public SendEyeModeInfo(string mac, int state)
	{
		this.mac = mac;
		this.state = state;
	}
}

public class SendAcessVisitsInfo
{
	public string mac;
	public int type;

	public SendAcessVisitsInfo(string mac, int type)
	{
		this.mac = mac;
		this.type = type;
	}
}

public class SendStayTimeInfo
{
	public string mac;
	public int type;
	public int time;

	public SendStayTimeInfo(string mac, int type, int time)
	{
		this.mac = mac;
		this.type = type;
		this.time = time;
	}
}

public class SendOrderStateInfo
{
	public string mac;
	public string no;
	public int state;

	public SendOrderStateInfo(string mac, string no, int state)
	{
		this.mac = mac;
		this.no = no;
		this.state = state;
	}
}

public class SendBuyFromInfo
{
	public string mac;
	public int type;

	public SendBuyFromInfo(string mac, int type)
	{
		this.mac = mac;
		this.type = type;
	}
}

public class LuaHttpHelper
{
	public static void SendEyeMode(int state)
	{
		SendEyeModeInfo sendEyeModeInfo = new SendEyeModeInfo(SingetonMono<WWWManager>.Instance.MACAddress, state);
		SingetonMono<WWWManager>.Instance.LoadByFormJson(OpelBookContext.OpelBookUrl + "/tongji/eye_protect", delegate(bool isDone, WWW www)
		{
			// The statistics callbacks test for isDone, a non-null response and a code of 0 before
			// reading anything.
			if (isDone && !(www == null) && int.Parse(JsonMapper.ToObject(www.text)["code"].ToString()) == 0)
			{
			}
		}, JsonMapper.ToJson(sendEyeModeInfo));
	}

	public static void SendAccessVisits(int type)
	{
		SendAcessVisitsInfo sendAcessVisitsInfo = new SendAcessVisitsInfo(SingetonMono<WWWManager>.Instance.MACAddress, type);
		SingetonMono<WWWManager>.Instance.LoadByFormJson(OpelBookContext.OpelBookUrl + "/tongji/access_visits", delegate(bool isDone, WWW www)
		{
			if (isDone && !(www == null) && int.Parse(JsonMapper.ToObject(www.text)["code"].ToString()) == 0)
			{
			}
		}, JsonMapper.ToJson(sendAcessVisitsInfo));
	}

	public static void SendStayTime(int type, int time)
	{
		SendStayTimeInfo sendStayTimeInfo = new SendStayTimeInfo(SingetonMono<WWWManager>.Instance.MACAddress, type, time);
		SingetonMono<WWWManager>.Instance.LoadByFormJson(OpelBookContext.OpelBookUrl + "/tongji/staytime", delegate(bool isDone, WWW www)
		{
			if (isDone && !(www == null) && int.Parse(JsonMapper.ToObject(www.text)["code"].ToString()) == 0)
			{
			}
		}, JsonMapper.ToJson(sendStayTimeInfo));
	}

	public static void SendOrderState(string no, int state)
	{
		SendOrderStateInfo sendOrderStateInfo = new SendOrderStateInfo(SingetonMono<WWWManager>.Instance.MACAddress, no, state);
		SingetonMono<WWWManager>.Instance.LoadByFormJson(OpelBookContext.OpelBookUrl + "/tongji/order", delegate(bool isDone, WWW www)
		{
			if (isDone && !(www == null) && int.Parse(JsonMapper.ToObject(www.text)["code"].ToString()) == 0)
			{
				Debug.LogError("订单统计成功:" + no + ":" + state);
			}
		}, JsonMapper.ToJson(sendOrderStateInfo));
	}

	public static void SendBuyFrom(int type)
	{
		SendBuyFromInfo sendBuyFromInfo = new SendBuyFromInfo(SingetonMono<WWWManager>.Instance.MACAddress, type);
		SingetonMono<WWWManager>.Instance.LoadByFormJson(OpelBookContext.OpelBookUrl + "/tongji/buy_from", delegate(bool isDone, WWW www)
		{
			if (isDone && !(www == null) && int.Parse(JsonMapper.ToObject(www.text)["code"].ToString()) == 0)
			{
			}
		}, JsonMapper.ToJson(sendBuyFromInfo));
	}

	public static void SendReadBook(int bookId)
	{
		// When not logged in nothing is sent and no callback runs.
		if (!Singleton<ValvobexAccountManager>.Instance.CheckLogin())
		{
			return;
		}
		SendReadBookInfo sendReadBookInfo = new SendReadBookInfo();
		sendReadBookInfo.token = Singleton<ValvobexAccountManager>.Instance.GetGameToken();
		sendReadBookInfo.bookid = bookId;
		string json = JsonMapper.ToJson(sendReadBookInfo);
		SingetonMono<WWWManager>.Instance.LoadByFormJson(OpelBookContext.OpelBookUrl + "/opelbook/read", delegate(bool isDone, WWW www)
		{
			if (!isDone)
			{
				return;
			}
		}, json);
	}

	public static void SendBookRecord()
	{
		if (!Singleton<ValvobexAccountManager>.Instance.CheckLogin())
		{
			return;
		}
		string gameToken = Singleton<ValvobexAccountManager>.Instance.GetGameToken();
		// The token travels in the query string rather than in a body.
		SingetonMono<WWWManager>.Instance.LoadByGet(OpelBookContext.OpelBookUrl + "/opelbook/record?token=" + gameToken, delegate(bool isDone, WWW www)
		{
			if (!isDone)
			{
				return;
			}
			if (www != null)
			{
				string text = www.text;
				if (!string.IsNullOrEmpty(text))
				{
					JsonData jsonData = JsonMapper.ToObject(text);
					if (int.Parse(jsonData["code"].ToString()) == 0)
					{
						int[] array = null;
						// If "books" is null the array stays null, and that null is what
						// SerializeHelper and Lua receive.
						if (jsonData["books"] != null)
						{
							int count = jsonData["books"].Count;
							array = new int[count];
							for (int i = 0; i < count; i++)
							{
								array[i] = JsonDataUtil.JsonData2Int(jsonData["books"][i]);
							}
						}
						// Server keys num, count and over map to recordMax, readTime and readState
						// in that order.
						int recordMax = JsonDataUtil.JsonData2Int(jsonData["num"]);
						int readTime = JsonDataUtil.JsonData2Int(jsonData["count"]);
						int readState = JsonDataUtil.JsonData2Int(jsonData["over"]);
						// The record is stored first, then Lua's HttpAgent.OnBookRecordEnd gets
						// the same four values in the same order.
						Singleton<SerializeHelper>.Instance.SetHistroyReadBookData(array, recordMax, readTime, readState);
						LuaUtil.CallMethod("HttpAgent", "OnBookRecordEnd", new object[]
						{
							array,
							recordMax,
							readTime,
							readState
						});
					}
				}
			}
		});
	}

	public static void SendBuy(int product, int cardId)
	{
		// The product id is passed to Pay as a string, e.g. 3 becomes "3".
		Singleton<ValvobexAccountManager>.Instance.Pay(product.ToString(), cardId);
	}

	public static void SendHotResUrl(string game, string channel)
	{
		// Same endpoint as SendBookResUrl; the two differ only in the UrlManager callback that
		// gets the list and in per-URL logging. A response other than 200 returns without calling
		// UrlManager.
		HttpRequest httpRequest = new HttpRequest(OpelBookContext.AppUrl + "/game/opelbook_url/?game=" + game + "&channel=" + channel, (int)HttpRequest.Function.GET, delegate(HttpRequest httpresultdata)
		{
			if (httpresultdata.Response.ResponseCode != 200)
			{
				return;
			}
			JsonData jsonData = JsonMapper.ToObject(httpresultdata.Response.Content);
			if (int.Parse(jsonData["code"].ToString()) == 0)
			{
				string[] array = null;
				if (jsonData["urls"] != null)
				{
					int count = jsonData["urls"].Count;
					array = new string[count];
					for (int i = 0; i < count; i++)
					{
						array[i] = JsonDataUtil.JsonData2Str(jsonData["urls"][i]);
					}
				}
				// A code other than 0 skips this call, so UrlManager hears nothing.
				Singleton<UrlManager>.Instance.OnHotResUrlEnd(array);
			}
		}, true);
		// The request is only sent once DoProcess is called.
		httpRequest.DoProcess();
	}

	public static void SendBookResUrl(string game, string channel)
	{
		HttpRequest httpRequest = new HttpRequest(OpelBookContext.AppUrl + "/game/opelbook_url/?game=" + game + "&channel=" + channel, (int)HttpRequest.Function.GET, delegate(HttpRequest httpresultdata)
		{
			if (httpresultdata.Response.ResponseCode != 200)
			{
				return;
			}
			JsonData jsonData = JsonMapper.ToObject(httpresultdata.Response.Content);
			if (int.Parse(jsonData["code"].ToString()) == 0)
			{
				string[] array = null;
				if (jsonData["urls"] != null)
				{
					int count = jsonData["urls"].Count;
					array = new string[count];
					for (int i = 0; i < count; i++)
					{
						array[i] = JsonDataUtil.JsonData2Str(jsonData["urls"][i]);
						Debug.LogError("SendBookResUrl:" + array[i]);
					}
				}
				Singleton<UrlManager>.Instance.OnBookResUrlEnd(array);
			}
		}, true);
		httpRequest.DoProcess();
	}

	public static void SendOperateBooks()
	{
		Singleton<OperateManager>.Instance.SendOperateBooks();
	}

	public static void SendRequestRechargeStatus()
	{
		if (!Singleton<ValvobexAccountManager>.Instance.CheckLogin())
		{
			return;
		}
		string gameToken = Singleton<ValvobexAccountManager>.Instance.GetGameToken();
		// Every outcome ends with ShopCtrl.Open; SetFirstPayStatus gets the "status" string on
		// success, and "-1" if the request failed or parsing or the lookup threw.
		SingetonMono<WWWManager>.Instance.LoadByGet(OpelBookContext.OpelBookUrl + "/opelbook/recharge_status?token=" + gameToken, delegate(bool flag, WWW www)
		{
			Debug.LogError("SendRequestRechargeStatus:" + (www != null ? www.text : null));
			if (flag && www != null)
			{
				JsonData jsonData = null;
				try
				{
					jsonData = JsonMapper.ToObject(www.text);
					LuaUtil.CallMethod("ShopCtrl", "SetFirstPayStatus", new object[]
					{
						jsonData["status"].ToString()
					});
				}
				catch (System.Exception)
				{
					LuaUtil.CallMethod("ShopCtrl", "SetFirstPayStatus", new object[]
					{
						"-1"
					});
				}
			}
			else
			{
				Debug.LogError("SendRequestRechargetStatus Error:" + (www != null ? www.error : null));
				LuaUtil.CallMethod("ShopCtrl", "SetFirstPayStatus", new object[]
				{
					"-1"
				});
			}
			LuaUtil.CallMethod("ShopCtrl", "Open", new object[0]);
		});
	}
}
