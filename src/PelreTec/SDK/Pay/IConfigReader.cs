/*
 * Config reader contract: LoadConfig a file, then read values by key as int, float, string or
 * Hashtable; GetTable returns a Hashtable and pushTable reports a bool.
 */
using System.Collections;

namespace PelreTec.SDK.Pay
{
    public interface IConfigReader
    {
        void LoadConfig(string filePath);
        int GetInt(string key);
        float GetFloat(string key);
        string GetString(string key);

        Hashtable GetHashtable(string key);

        Hashtable GetTable();

        bool pushTable(Hashtable t);

        void  pop();
    }
}
