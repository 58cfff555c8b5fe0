/*
 * Error-level display job that adds nothing to WarningDisplayJob. Every constructor argument is
 * passed straight to the base, so it differs from a warning only by its runtime type.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.JobProcessor;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay
{
    internal sealed class ErrorDisplayJob : WarningDisplayJob
    {
        public ErrorDisplayJob(Guid uniqueId, string title, string description, ICommand learnMoreCommand, BitmapSource icon,
            JobValueId jobValueId, RetryOption retryOption, Func<Guid, bool> hasContextMenuItemsFunc)
            : base(uniqueId, title, description, learnMoreCommand, icon, jobValueId, retryOption, hasContextMenuItemsFunc)
        {
        }
    }
}
