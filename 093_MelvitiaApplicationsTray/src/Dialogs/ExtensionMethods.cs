using System;
using System.Linq;
using System.Windows.Threading;

namespace Melvitia.Applications.Tray.Dialogs
{
    /// <summary>
    /// Helpers for forcing pending UI work to run on a dispatcher.
    /// </summary>
    public static class ExtensionMethods
    {
        //from https://stackoverflow.com/questions/1375648/wpf-update-the-ui-on-demand-from-another-thread
        //refreshing the UI within a longer running method that is executing in the UI thread. The proper approach is to move
        //your code to a different thread.The call to RefreshUiElement works by executing an empty delegate
        //at render priority within the UI’s dispatcher queue.This essentially waits for you method
        //to finish executing the current dispatched operation and then executes an empty method.
        private static Action EmptyDelegate = delegate () { };

        /// <summary>
        /// Blocks the calling thread until the dispatcher has processed everything queued at Render
        /// priority or higher.
        /// </summary>
        public static void RefreshUiElement(this DispatcherObject uiElement)
        {
            if (uiElement == null)
            {
                throw new ArgumentNullException("uiElement");
            }
            uiElement.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }
    }
}
