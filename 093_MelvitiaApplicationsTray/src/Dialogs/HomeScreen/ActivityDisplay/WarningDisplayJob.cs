/*
 * A job entry for warnings that carries a value id and a retry option and reports whether the job
 * currently has context menu items. The caller supplies a function that gives that answer, and it
 * is queried with the job's unique id each time HasContextMenuItems is read.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.JobProcessor;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay
{
    internal class WarningDisplayJob : DisplayJob
    {
        private readonly Func<Guid, bool> _hasContextMenuItemsFunc;
        private bool _hasContextMenuItems;

        public WarningDisplayJob(Guid uniqueId, string title, string description, ICommand learnMoreCommand, BitmapSource icon, JobValueId jobValueId, RetryOption retryOption, Func<Guid, bool> hasContextMenuItemsFunc)
            : base(uniqueId, title, description, learnMoreCommand, icon)
        {
            _hasContextMenuItemsFunc = hasContextMenuItemsFunc;
            // Seeds the cached value without raising a notification; UniqueId has already been set
            // by the base constructor.
            UpdateHasContextMenuItems();
            JobValueId = jobValueId;
            RetryOption = retryOption;
        }

        public JobValueId JobValueId { get; }
        public RetryOption RetryOption { get; }

        public bool HasContextMenuItems
        {
            get
            {
                // A change since the last read raises PropertyChanged. The binding's next read
                // sees no change, so the reads do not loop.
                if (UpdateHasContextMenuItems())
                {
                    InvokePropertyChangedEvent(nameof(HasContextMenuItems));
                }

                return _hasContextMenuItems;
            }
        }

        private bool UpdateHasContextMenuItems()
        {
            var current = _hasContextMenuItems;
            _hasContextMenuItems = _hasContextMenuItemsFunc.Invoke(UniqueId);
            return current != _hasContextMenuItems;
        }
    }
}
