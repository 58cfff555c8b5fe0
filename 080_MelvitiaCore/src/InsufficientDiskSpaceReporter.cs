/*
 * Forwards each insufficient-disk-space report to the injected presenter, so callers depend only
 * on the reporter interface while presentation stays with the presenter.
 */
using Melvitia.FileSystem.Common.Contracts.Notifications;

namespace Melvitia.Core
{
    internal sealed class InsufficientDiskSpaceReporter : IInsufficientDiskSpaceReporter
    {
        private IInsufficientDiskSpacePresenter _presenter;

        public InsufficientDiskSpaceReporter(IInsufficientDiskSpacePresenter presenter)
        {
            this._presenter = presenter;
        }

        public void ReportInsufficientDiskSpace(string path)
        {
            this._presenter.PresentInsufficientDiskSpace();
        }
    }
}
