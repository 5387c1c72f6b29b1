/*
 * Prints each message to Unity's console through Debug.Log, ignoring the level.
 */
namespace PelreZa
{
    public static class Log
    {
        public enum Level
        {
            Log,
        }

        public static void Print(Level level, string message)
        {
            UnityEngine.Debug.Log(message);
        }
    }
}
