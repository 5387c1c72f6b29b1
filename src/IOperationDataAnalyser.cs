/*
 * Declares the calls an analytics back end must accept: player level and level start, finish and
 * fail; payments in cash for coins or for items; item buys, uses and bonuses; profile sign-in and
 * sign-off; custom events, timed events and page views; and app lifecycle hooks. Only signatures
 * are declared, so all behaviour belongs to each implementation.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public interface IOperationDataAnalyser
{
    void SetUserLevel(int level);

    void StartLevel(string level);

    void FinishLevel(string level);

    void FailLevel(string level);

    void Pay(double cash, int source, double coin);

    void Pay(double cash, int source, string item, int amount, double price);

    void Buy(string item, int amount, double price);

    void Use(string item, int amount, double price);

    void Bonus(double coin, int source);

    void Bonus(string item, int amount, double price, int source);

    void ProfileSignIn(string userId);
    
    void ProfileSignIn(string userId, string provider);
    
    void ProfileSignOff();

    void StartWithAppKeyAndChannelId(string appKey, string channelId);
    
    void SetLogEnabled(bool value);

    void Event(string eventId);
    
    void Event(string eventId, string label);
    
    void Event(string eventId, Dictionary<string, string> attributes);
    
    /// <summary>
    /// Begin and end calls come in pairs sharing the same eventId, optionally with a label, or with
    /// a primary key in the WithPrimarykey pair.
    /// </summary>
    void EventBegin(string eventId);
    
    void EventEnd(string eventId);
    
    void EventBegin(string eventId, string label);
    
    void EventEnd(string eventId, string label);

    void EventBeginWithPrimarykeyAndAttributes(string eventId, string primaryKey, Dictionary<string, string> attributes);
    
    void EventEndWithPrimarykey(string eventId, string primaryKey);
    
    /// <summary>
    /// Duration overloads take the elapsed time directly, in milliseconds, instead of a begin and
    /// end pair.
    /// </summary>
    void EventDuration(string eventId, int milliseconds);
    
    void EventDuration(string eventId, string label, int milliseconds);
    
    void EventDuration(string eventId, Dictionary<string, string> attributes, int milliseconds);
    
    void PageBegin(string pageName);
    
    void PageEnd(string pageName);

    void Event(string eventId, Dictionary<string, string> attributes, int value);

    string GetDeviceInfo();

    void SetLogEncryptEnabled(bool value);

    void SetLatency(int value);

    void OnKillProcess();

    void OnResume();

    void OnPause();
}
