/*
 * Keeps a bindable list of attention incidents in sync with the attention manager and signals
 * whether any of them need attention. The list is first filled, and the manager's status event
 * hooked, on the UI thread. Each later status change asks the UI thread for a full rebuild. A
 * rebuild clears the list, wraps every dialog incident with the shared response command, then
 * raises AttentionStatusChanged and a change for AttentionNeeded. Responses chosen in the view
 * come back through that command to the manager.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Wpf;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.AttentionManager;
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.AttentionNotification
{
    internal class AttentionNotificationDisplayViewModel : NotifyPropertyChangedBase
    {
        public BindingList<DisplayAttentionIncident> DisplayAttentionIncidents => _attentionIncidents;

        /// <summary>
        /// True while the list holds at least one incident. It is recomputed on every read, so the
        /// view only sees it update when the property change is raised after a rebuild.
        /// </summary>
        public bool AttentionNeeded => _attentionIncidents.Any();

        private readonly BindingList<DisplayAttentionIncident> _attentionIncidents 
            = new BindingList<DisplayAttentionIncident>();

        public event EventHandler AttentionStatusChanged;

        private readonly IUserInterfaceContext _userInterfaceContext;
        private readonly IAttentionManager _attentionManager;
        private readonly ILogger _logger;
        /// <summary>
        /// One command instance, shared by every response wrapper built in every rebuild.
        /// </summary>
        private readonly System.Windows.Input.ICommand _processAttentionIncidentResponseCommand;

        internal AttentionNotificationDisplayViewModel(
            IUserInterfaceContext userInterfaceContext,
            IAttentionManager attentionManager,
            ILogger logger)
        {
            Check.IsNotNull(userInterfaceContext, nameof(userInterfaceContext));
            Check.IsNotNull(attentionManager, nameof(attentionManager));
            Check.IsNotNull(logger, nameof(logger));
            _userInterfaceContext = userInterfaceContext;
            _attentionManager = attentionManager;
            _logger = logger.CreateContextLogger(new[] { nameof(AttentionNotificationDisplayViewModel) }, null);

            _processAttentionIncidentResponseCommand =
                new DelegateCommand<object>(ProcessAttentionIncidentResponseCommandHandler);

            //ensure to initialize the attention incidents on the UI Thread
            _userInterfaceContext.ExecuteOnUIThread(() =>
            {
                SetAttentionIncidentsFromModel();

                _attentionManager.AttentionStatusChanged += AttentionManager_StatusChanged;
            });

            ExceptionUtils.GetNonNullOrThrow(_attentionIncidents, "_attentionIncidents", ".ctor");
        }

        private void AttentionManager_StatusChanged(object sender, EventArgs e)
        {
            // The list is only touched on the UI thread, which matches the constructor's initial
            // fill.
            _userInterfaceContext.BeginExecuteOnUIThread(SetAttentionIncidentsFromModel);
        }

        private void SetAttentionIncidentsFromModel()
        {
            // This is a full clear and refill, so incidents the manager has dropped vanish. Every
            // wrapper is rebuilt, even for incidents unchanged since the last call.
            _attentionIncidents.Clear();
            foreach (var incident in _attentionManager.GetDialogAttentionIncidents())
            {
                var displayIncident = new DisplayAttentionIncident(incident, _processAttentionIncidentResponseCommand);
                _attentionIncidents.Add(displayIncident);
            }

            OnAttentionIncidentsChanged();
        }

        private void OnAttentionIncidentsChanged()
        {
            AttentionStatusChanged?.Invoke(this, EventArgs.Empty);
            InvokePropertyChangedEvent(nameof(AttentionNeeded));
        }

        private void ProcessAttentionIncidentResponseCommandHandler(object commandParam)
        {
            var response = commandParam as DisplayAttentionIncidentResponse;
            // Any parameter that is not a response wrapper, null included, is logged as an error
            // and ignored instead of thrown.
            if (response == null)
            {
                const string errorMessage = "ProcessAttentionIncidentResponseCommandHandler expected a DisplayAttentionIncidentResponse object";
                _logger.Log(LogType.Error, errorMessage);
                return;
            }

            _attentionManager.ProcessAttentionResponse(response.Parent, response.Id);
        }
    }
}
