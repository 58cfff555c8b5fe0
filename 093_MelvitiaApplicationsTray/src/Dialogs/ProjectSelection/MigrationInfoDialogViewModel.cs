/*
 * Builds the display state for a dialog that reports project migration results: a title, a body, a
 * progress line made from the succeeded and total counts, a header, a read-only list of failed
 * project names and an optional help command. The constructor sets every value once, and the
 * private setters raise property-change notifications through the base class.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Input;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.ProjectSelection
{
    internal sealed class MigrationInfoDialogViewModel : NotifyPropertyChangedBase
    {
        public MigrationInfoDialogViewModel(
            int succeeded,
            int total,
            IList<string> failedProjectNames,
            IShowUrlCommandFactory showUrlCommandFactory)
        {
            // Only the name list is required, because a null showUrlCommandFactory just leaves
            // LearnMoreCommand null.
            Check.IsNotNull(failedProjectNames, nameof(failedProjectNames));

            DialogTitle = Resources.CWMigrationDialogTitle;
            DialogBody = Resources.CWMigrationFailedStatusMessage;
            // The succeeded and total counts are passed as format arguments 0 and 1 and formatted
            // with the current UI culture's rules.
            MigrationProgressStatus = string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.CWMigrationProgressText,
                        succeeded,
                        total);
            FailedProjectsHeader = Resources.CWMigrationFailedHeader;
            // The names are copied into a new collection, so later changes to the caller's list
            // don't reach the view, and the read-only wrapper keeps the view from editing it.
            FailedProjects = new ReadOnlyObservableCollection<string>(new ObservableCollection<string>(failedProjectNames));
            // The URL template keeps its {0} placeholder, and this code leaves it unfilled.
            LearnMoreCommand = showUrlCommandFactory?.Create("https://help.vendor.example/view/CONNECT/{0}/?guid=Project_Optimization");
        }

        public string DialogTitle { get => _dialogTitle; private set { _dialogTitle = value; InvokePropertyChangedEvent(); } }
        public string DialogBody { get => _dialogBody; private set { _dialogBody = value; InvokePropertyChangedEvent(); } }
        public string MigrationProgressStatus { get => _migrationProgressStatus; private set { _migrationProgressStatus = value; InvokePropertyChangedEvent(); } }
        public string FailedProjectsHeader { get => _failedProjectsHeader; private set { _failedProjectsHeader = value; InvokePropertyChangedEvent(); } }
        public ReadOnlyObservableCollection<string> FailedProjects { get; }
        public ICommand? LearnMoreCommand { get; }
        /// <summary>
        /// The backing fields start as empty strings, so no getter returns null.
        /// </summary>
        private string _dialogTitle = "";
        private string _dialogBody = "";
        private string _migrationProgressStatus = "";
        private string _failedProjectsHeader = "";
    }
}
