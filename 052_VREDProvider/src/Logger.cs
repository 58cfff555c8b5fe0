/*
 * Log discards every message, since its body is empty.
 */
namespace VREDProvider
{
    class Logger
    {
        public static void Log(string s)
        {
        }
    }
}
