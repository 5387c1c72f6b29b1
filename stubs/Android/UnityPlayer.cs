// Stand-in for Android's com.unity3d.player.UnityPlayer and its current activity, reached through AndroidJavaClass.
using System.Net.NetworkInformation;
using UnityEngine;

namespace AndroidSide
{
    [JavaClass("com.unity3d.player.UnityPlayer")]
    public class UnityPlayer
    {
        public static readonly Activity currentActivity = new Activity();
    }

    public class Activity
    {
        // This machine's MAC address: the first running interface with a hardware address (else the
        // first with one), written as PhysicalAddress writes it; empty when the machine has none.
        public string GetMacAddress()
        {
            string first = null;
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
                string mac = ni.GetPhysicalAddress().ToString();
                if (mac.Trim('0').Length == 0) continue;
                if (ni.OperationalStatus == OperationalStatus.Up) return mac;
                if (first == null) first = mac;
            }
            return first ?? string.Empty;
        }
    }
}
