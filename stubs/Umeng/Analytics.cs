// Stand-in for the Umeng analytics SDK's Umeng.Analytics: keeps every call it is given in Analytics.Events.
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        public class Record
        {
            public string Call;
            public object[] Args;

            public override string ToString()
            {
                return Call + "(" + string.Join(", ", Args.Select(a => a is IDictionary<string, string> d
                    ? "{" + string.Join(", ", d.Select(p => p.Key + "=" + p.Value)) + "}" : a)) + ")";
            }
        }

        // Every call in order; emptied by Engine.Reset. Started/ChannelId stay, as the analyser does.
        public static readonly List<Record> Events = new List<Record>();
        public static bool Started { get; private set; }
        public static string ChannelId { get; private set; }
        static bool logEnabled;

        static Analytics()
        {
            Engine.Resetting += () => { lock (Events) Events.Clear(); };
        }

        /// <summary>
        /// Unlike the real SDK, nothing is sent anywhere; each call only becomes a Record in
        /// Events, plus a console line while SetLogEnabled(true) is on.
        /// </summary>
        protected static void Keep(string call, params object[] args)
        {
            for (int i = 0; i < args.Length; i++)
                if (args[i] is Dictionary<string, string> d) args[i] = new Dictionary<string, string>(d);
            var r = new Record { Call = call, Args = args };
            lock (Events) Events.Add(r);
            if (logEnabled) Debug.Log("Umeng " + r);
        }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Started = true;
            ChannelId = channelId;
            Keep("StartWithAppKeyAndChannelId", appKey, channelId);
        }

        public static void SetLogEnabled(bool value) { logEnabled = value; Keep("SetLogEnabled", value); }
        public static void SetLogEncryptEnabled(bool value) { Keep("SetLogEncryptEnabled", value); }
        public static void SetLatency(int value) { Keep("SetLatency", value); }
        public static void Event(string eventId) { Keep("Event", eventId); }
        public static void Event(string eventId, string label) { Keep("Event", eventId, label); }
        public static void Event(string eventId, Dictionary<string, string> attributes) { Keep("Event", eventId, attributes); }
        public static void Event(string eventId, Dictionary<string, string> attributes, int value) { Keep("Event", eventId, attributes, value); }
        public static void EventBegin(string eventId) { Keep("EventBegin", eventId); }
        public static void EventEnd(string eventId) { Keep("EventEnd", eventId); }
        public static void EventBegin(string eventId, string label) { Keep("EventBegin", eventId, label); }
        public static void EventEnd(string eventId, string label) { Keep("EventEnd", eventId, label); }
        public static void EventBeginWithPrimarykeyAndAttributes(string eventId, string primaryKey, Dictionary<string, string> attributes) { Keep("EventBeginWithPrimarykeyAndAttributes", eventId, primaryKey, attributes); }
        public static void EventEndWithPrimarykey(string eventId, string primaryKey) { Keep("EventEndWithPrimarykey", eventId, primaryKey); }
        public static void EventDuration(string eventId, int milliseconds) { Keep("EventDuration", eventId, milliseconds); }
        public static void EventDuration(string eventId, string label, int milliseconds) { Keep("EventDuration", eventId, label, milliseconds); }
        public static void EventDuration(string eventId, Dictionary<string, string> attributes, int milliseconds) { Keep("EventDuration", eventId, attributes, milliseconds); }
        public static void PageBegin(string pageName) { Keep("PageBegin", pageName); }
        public static void PageEnd(string pageName) { Keep("PageEnd", pageName); }
        public static void onResume() { Keep("onResume"); }
        public static void onPause() { Keep("onPause"); }
        public static void onKillProcess() { Keep("onKillProcess"); }

        public static string GetDeviceInfo()
        {
            return JsonMapper.ToJson(new Dictionary<string, string> { { "device_id", System.Environment.MachineName } });
        }
    }
}
