// Stand-in for the framework's add-in host program AddInProcess.exe: it tells its starter that it runs, then
// keeps running until its starter closes its standard input (or ends it).
using System;

namespace AddInProcess
{
    internal static class Program
    {
        private static int Main()
        {
            Console.Out.WriteLine("ready");
            Console.Out.Flush();
            Console.In.ReadToEnd();
            return 0;
        }
    }
}
