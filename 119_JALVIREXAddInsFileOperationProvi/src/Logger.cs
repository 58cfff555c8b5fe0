/*
 * A static log sink used by the reference provider. Log discards every message it receives.
 */
namespace JALVIREX.AddIns.FileOperationProviders._3dsMax
{
    public class Logger
    {
        public static void Log(string s)
        {
        }
    }
}
