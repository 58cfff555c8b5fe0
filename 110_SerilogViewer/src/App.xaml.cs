/*
 * Opens the main window at startup, passing the first command-line argument as the log file path,
 * or null when no argument is given.
 */
using System.Windows;

namespace SerilogViewer
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            string logFile = e.Args.Length > 0
                                 ? e.Args[0]
                                 : null;
            MainWindow window;

            // An empty first argument is treated like a missing one, so the window starts without
            // a log file.
            if (string.IsNullOrEmpty(logFile))
            {
                window = new MainWindow(null);
            }
            else
            {
                window = new MainWindow(logFile);
            }

            window.Show();
        }
    }
}
