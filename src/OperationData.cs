/*
 * Holds one process-wide analyser. CreateUmengAnalyser builds and starts it on its first call, and
 * Analyser returns null until then.
 */
using UnityEngine;

public class OperationData
{
    private static IOperationDataAnalyser analyser;

    private OperationData()
    {
    }

    public static IOperationDataAnalyser Analyser
    {
        get
        {
            return analyser;
        }
    }

    public static void CreateUmengAnalyser(string appKey, string channelId)
    {
        // Repeated calls do nothing, so the first app key and channel are kept.
        if (analyser == null)
        {
            analyser = new UmengDataAnalyser();
            analyser.StartWithAppKeyAndChannelId(appKey,channelId);
        }
    }
}
