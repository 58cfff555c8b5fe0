/*
 * Holds, for one kind of change, the number of projects to update, the number done and a started
 * flag, and derives a formatted description, a has-projects flag and a three-way state from them.
 * Each setter raises change events for every derived property it affects, even when the value is
 * unchanged, so bindings on the derived values refresh.
 */
using System.Globalization;
using Autodesk.Extensions;
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.ConnectingProjects
{
    public class ConnectingProjectsWorkflowData : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Formatted with {0} as the success count and {1} as the total.
        /// </summary>
        private readonly string _descriptionTemplate;
        private int _totalProjectsBeingUpdated;
        private int _projectsSuccesfullyUpdated;
        private bool _startedProcessing;

        public ConnectingProjectsWorkflowData(string descriptionTemplate)
        {
            Check.IsNotNull(descriptionTemplate, "descriptionTemplate");
            _descriptionTemplate = descriptionTemplate;
        }

        public int TotalProjectsBeingUpdated
        {
            get => _totalProjectsBeingUpdated;
            set
            {
                _totalProjectsBeingUpdated = value;
                InvokePropertyChangedEvent(nameof(Description));
                InvokePropertyChangedEvent(nameof(HasAnyProjects));
                InvokePropertyChangedEvent(nameof(State));
            }
        }

        public int ProjectsSuccesfullyUpdated
        {
            get => _projectsSuccesfullyUpdated;
            set
            {
                _projectsSuccesfullyUpdated = value;
                InvokePropertyChangedEvent(nameof(Description));
                InvokePropertyChangedEvent(nameof(HasAnyProjects));
                InvokePropertyChangedEvent(nameof(State));
            }
        }

        public bool StartedProcessing
        {
            get => _startedProcessing;
            set
            {
                _startedProcessing = value;
                // Only State depends on this flag, so only State is re-announced.
                InvokePropertyChangedEvent(nameof(State));
            }
        }

        /// <summary>
        /// Completion is checked first, so a workflow with a total of 0, or with as many successes
        /// as its total, is Complete even if processing never started. Otherwise it is Pending
        /// until StartedProcessing is set, then InProgress; for example, 1 of 2 with
        /// StartedProcessing true gives InProgress.
        /// </summary>
        public ProjectWorkflowDataState State
        {
            get
            {
                if (ProjectsSuccesfullyUpdated >= TotalProjectsBeingUpdated)
                {
                    return ProjectWorkflowDataState.Complete;
                }
                if (!_startedProcessing)
                {
                    return ProjectWorkflowDataState.Pending;
                }
                return ProjectWorkflowDataState.InProgress;
            }
        }

        public bool HasAnyProjects => TotalProjectsBeingUpdated > 0;

        public string Description => string.Format(CultureInfo.InvariantCulture, _descriptionTemplate, ProjectsSuccesfullyUpdated, TotalProjectsBeingUpdated);

        public enum ProjectWorkflowDataState
        {
            Pending,
            InProgress,
            Complete
        }
    }
}
