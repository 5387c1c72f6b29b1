/*
 * Starts the shared analyser once with a fixed channel, choosing the app key by whether a device
 * is detected.
 */
using UnityEngine;
using Valvobex;

public class OperationDataHelper
{
    /// <summary>
    /// This is read when Init runs, so a new value set after the analyser has started has no
    /// effect.
    /// </summary>
    public static string CHANNEL_ID = "gartatia";

    public static void Init(string ar_AppKey, string noAr_Appkey)
    {

        Debug.Log(ValvobexManager.HasValvobexDevice() ? "InitUmeng_ArAppKey" : "InitUmeng_noArAppKey");
        // Sends ar_AppKey when HasValvobexDevice reports a device, otherwise noAr_Appkey.
        OperationData.CreateUmengAnalyser(
            ValvobexManager.HasValvobexDevice() ? ar_AppKey :noAr_Appkey,
            CHANNEL_ID);
    }
}
