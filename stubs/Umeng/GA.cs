// Stand-in for the Umeng game analytics class Umeng.GA: its calls are kept in Analytics.Events like the rest.
namespace Umeng
{
    public class GA : Analytics
    {
        // Source numbers as the game passes them; any int converts.
        public enum PaySource { }
        public enum BonusSource { }

        public static void SetUserLevel(int level) { Keep("SetUserLevel", level); }
        public static void StartLevel(string level) { Keep("StartLevel", level); }
        public static void FinishLevel(string level) { Keep("FinishLevel", level); }
        public static void FailLevel(string level) { Keep("FailLevel", level); }
        public static void Pay(double cash, int source, double coin) { Keep("Pay", cash, source, coin); }
        public static void Pay(double cash, PaySource source, string item, int amount, double price) { Keep("Pay", cash, (int)source, item, amount, price); }
        public static void Buy(string item, int amount, double price) { Keep("Buy", item, amount, price); }
        public static void Use(string item, int amount, double price) { Keep("Use", item, amount, price); }
        public static void Bonus(double coin, BonusSource source) { Keep("Bonus", coin, (int)source); }
        public static void Bonus(string item, int amount, double price, BonusSource source) { Keep("Bonus", item, amount, price, (int)source); }
        public static void ProfileSignIn(string userId) { Keep("ProfileSignIn", userId); }
        public static void ProfileSignIn(string userId, string provider) { Keep("ProfileSignIn", userId, provider); }
        public static void ProfileSignOff() { Keep("ProfileSignOff"); }
    }
}
