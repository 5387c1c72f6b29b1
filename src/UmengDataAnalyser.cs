/*
 * Implements the analyser interface by passing each call unchanged to the static Umeng.GA
 * game-tracking calls or the Umeng.Analytics event calls. OperationData creates the one instance
 * and starts it before exposing it through Analyser. No argument is checked, so null or empty
 * values reach Umeng exactly as given. Every member is virtual, so a subclass can intercept a
 * single call and leave the rest alone.
 */
using UnityEngine;
using System.Collections.Generic;

public class UmengDataAnalyser : IOperationDataAnalyser
{
        public virtual void SetUserLevel(int level)
        {
            // The level is an int here, while the start, finish and fail calls below take level
            // names as strings.
            Umeng.GA.SetUserLevel(level);
        }

        public virtual void StartLevel(string level)
        {
            Umeng.GA.StartLevel(level);
        }

        public virtual void FinishLevel(string level)
        {
            Umeng.GA.FinishLevel(level);
        }

        public virtual void FailLevel(string level)
        {
            Umeng.GA.FailLevel(level);
        }

        /// <summary>
        /// The source int is passed as is here, unlike the item overload below, which converts it
        /// to the PaySource enum.
        /// </summary>
        public virtual void Pay(double cash, int source, double coin)
        {
            Umeng.GA.Pay(cash, source, coin);
        }

        public virtual void Pay(double cash, int source, string item, int amount, double price)
        {

            // The int-to-PaySource cast is not range-checked, so a number outside the enum's named
            // values still passes through; for example, 99 arrives as (PaySource)99.
            Umeng.GA.Pay(cash, (Umeng.GA.PaySource)source, item, amount, price);
        }

        public virtual void Buy(string item, int amount, double price)
        {
            Umeng.GA.Buy(item, amount, price);
        }

        public virtual void Use(string item, int amount, double price)
        {           
            Umeng.GA.Use(item, amount, price);
        }

        public virtual void Bonus(double coin, int source)
        {
            // This uses the same unchecked conversion as Pay, here to BonusSource, so callers must
            // follow that enum's numbering.
            Umeng.GA.Bonus(coin, (Umeng.GA.BonusSource)source);
        }

        public virtual void Bonus(string item, int amount, double price, int source)
        {
            // The source is converted to BonusSource exactly as in the coin overload.
            Umeng.GA.Bonus(item, amount, price, (Umeng.GA.BonusSource)source);
        }

        public virtual void ProfileSignIn(string userId)
        {
            Umeng.GA.ProfileSignIn(userId);
        }

        public virtual void ProfileSignIn(string userId, string provider)
        {
            Umeng.GA.ProfileSignIn(userId, provider);
        }

        public virtual void ProfileSignOff()
        {
            Umeng.GA.ProfileSignOff();
        }

        public virtual void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            // OperationData.CreateUmengAnalyser calls this right after construction, and only when
            // it first creates the analyser.
            Umeng.Analytics.StartWithAppKeyAndChannelId(appKey, channelId);
        }

        public virtual void SetLogEnabled(bool value)
        {
            Umeng.Analytics.SetLogEnabled(value);
        }

        public virtual void Event(string eventId)
        {
            Umeng.Analytics.Event(eventId);
        }

        public virtual void Event(string eventId, string label)
        {
            Umeng.Analytics.Event(eventId, label);
        }

        public virtual void Event(string eventId, Dictionary<string, string> attributes)
        {
            Umeng.Analytics.Event(eventId, attributes);
        }

        public virtual void EventBegin(string eventId)
        {
            Umeng.Analytics.EventBegin(eventId);
        }

        public virtual void EventEnd(string eventId)
        {
            Umeng.Analytics.EventEnd(eventId);
        }

        public virtual void EventBegin(string eventId, string label)
        {
            Umeng.Analytics.EventBegin(eventId, label);
        }

        public virtual void EventEnd(string eventId, string label)
        {
            Umeng.Analytics.EventEnd(eventId, label);
        }

        /// <summary>
        /// Attributes are given only at the start, because EventEndWithPrimarykey takes just the
        /// event id and the primary key.
        /// </summary>
        public virtual void EventBeginWithPrimarykeyAndAttributes(string eventId, string primaryKey, Dictionary<string, string> attributes)
        {
            Umeng.Analytics.EventBeginWithPrimarykeyAndAttributes(eventId, primaryKey, attributes);
        }

        public virtual void EventEndWithPrimarykey(string eventId, string primaryKey)
        {
            Umeng.Analytics.EventEndWithPrimarykey(eventId, primaryKey);
        }

        /// <summary>
        /// The duration is an int of milliseconds, so no value above int.MaxValue (about 24.8 days)
        /// can be given.
        /// </summary>
        public virtual void EventDuration(string eventId, int milliseconds)
        {
            Umeng.Analytics.EventDuration(eventId, milliseconds);
        }

        public virtual void EventDuration(string eventId, string label, int milliseconds)
        {
            Umeng.Analytics.EventDuration(eventId, label, milliseconds);
        }

        public virtual void EventDuration(string eventId, Dictionary<string, string> attributes, int milliseconds)
        {
            Umeng.Analytics.EventDuration(eventId, attributes, milliseconds);
        }

        public virtual void PageBegin(string pageName)
        {
            Umeng.Analytics.PageBegin(pageName);
        }

        public virtual void PageEnd(string pageName)
        {
            Umeng.Analytics.PageEnd(pageName);
        }

        /// <summary>
        /// This adds an integer value; otherwise it matches the attribute overload of Event.
        /// </summary>
        public virtual void Event(string eventId, Dictionary<string, string> attributes, int value)
        {
            Umeng.Analytics.Event(eventId, attributes, value);
        }
        /// <summary>
        /// It returns whatever string Umeng reports, unchanged.
        /// </summary>
        public virtual string GetDeviceInfo()
        {
            return Umeng.Analytics.GetDeviceInfo();
        }

        public virtual void SetLogEncryptEnabled(bool value)
        {
            Umeng.Analytics.SetLogEncryptEnabled(value);
        }

        public virtual void SetLatency(int value)
        {
            Umeng.Analytics.SetLatency(value);
        }

        /// <summary>
        /// UmengManager makes these same three lifecycle calls directly on Umeng.Analytics, without
        /// going through the analyser.
        /// </summary>
        public virtual void OnKillProcess()
        {
            Umeng.Analytics.onKillProcess();
        }

        public virtual void OnResume()
        {
            Umeng.Analytics.onResume();
        }

        public virtual void OnPause()
        {
            
            Umeng.Analytics.onPause();
        }        
}
