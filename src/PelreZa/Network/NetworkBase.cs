/*
 * Reads hardware addresses two ways: from an Android activity method reached through the Unity
 * player class and cached in statics, or from .NET's interface list, one string per interface.
 */
using System.Net.NetworkInformation;
using UnityEngine;

namespace PelreZa.Network
{
    public class NetworkBase
    {
		public static string GetFirstMACAddress ()
		{
			if (activity == null)
			{
				g_jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				activity = g_jc.GetStatic<AndroidJavaObject>("currentActivity");
				// If no activity is found, the lookup is retried on the next call.
				if (activity == null)
				{
					 return null;
				}
			}
			object[] objArray1 = new object[0];
			string ret =activity.Call<string>("GetMacAddress", objArray1);
			Log.Print(Log.Level.Log, "MAC:"+ret);
			return ret;
		}
		public static string[] GetMACAddress()
		{
			NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
			string[] macAdress = new string[networkInterfaces.Length];
			for(int i = 0;i<networkInterfaces.Length;i++)
			{
				macAdress[i] = networkInterfaces[i].GetPhysicalAddress().ToString();
			}
			return macAdress;
		}
		private static AndroidJavaClass g_jc;
		private static AndroidJavaObject activity;
    }
}
