/*
 * Measures elapsed unscaled time per type: StartTime stops and reports any running count, then
 * restarts from zero, and StopTime ends the coroutine and sends the result through LuaHttpHelper
 * and UmengDataHelper.
 */
using UnityEngine;
using System.Collections;

public class ToolKit : SingetonMono<ToolKit>
{
    public float time;
    Coroutine endTimeCor;
    int type;

    // Use this for initialization
    public void Start()
    {
        name = "[ToolKit]";
    }

    public void StartTime(int type)
    {
        StopTime();
        this.type = type;
        time = 0;
        endTimeCor = StartCoroutine(IETime());
    }

    public IEnumerator IETime()
    {
        while (true)
        {
            yield return null;
            time += Time.unscaledDeltaTime;
        }
    }

    public void StopTime()
    {
        if (endTimeCor != null)
        {
            StopCoroutine(endTimeCor);
            endTimeCor = null;
            // The cast truncates, e.g. 12.9 s is sent as 12.
            LuaHttpHelper.SendStayTime(type, (int)time);
            UmengDataHelper.SendStaytime(type, (int)time);

        }
    }
}
