/*
 * Converts LitJson values to int, float or string through their ToString text. A null value or
 * empty text gives a sentinel, -1 for the numeric methods and null for the string one, so a stored
 * -1 looks the same as a missing value.
 */
using UnityEngine;
using LitJson;

public class JsonDataUtil
{
    public static int JsonData2Int(JsonData data)
    {
        if (null == data)
        {
            return -1;
        }
        string strData = data.ToString();
        if(string.IsNullOrEmpty(strData))
        {
            return -1;
        }
        // Parse throws on text that is not a number, such as "abc".
        return int.Parse(strData);
    }

    public static float JsonData2Float(JsonData data)
    {
        if (null == data)
        {
            return -1f;
        }
        string strData = data.ToString();
        if (string.IsNullOrEmpty(strData))
        {
            return -1f;
        }
        return float.Parse(strData);
    }

    public static string JsonData2Str(JsonData data)
    {
        if (null == data)
        {
            return null;
        }
        string strData = data.ToString();
        if (string.IsNullOrEmpty(strData))
        {
            return null;
        }
        return strData;
    }
} 
