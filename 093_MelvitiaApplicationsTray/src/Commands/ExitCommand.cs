/*
 * Menu command that exits the tray. Execute hands the stored application-events invoker to
 * ApplicationEventsUtils.InvokeExiting. Because it inherits from RenderedCommand, it is always
 * enabled, visible and unchecked.
 */
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Commands
{
    internal sealed class ExitCommand : RenderedCommand
    {
        private IApplicationEventsInvoker _applicationEvents;

        public ExitCommand(IApplicationEventsInvoker applicationEvents)
            : base(CommandId.Exit, Resources.CommandNameExit)
        {
            _applicationEvents = applicationEvents;
        }

        /// <summary>
        /// Reports a manual exit (IsManualExit true) with no exception and the "ExitCmd" source
        /// tag.
        /// </summary>
        public override void Execute(object parameter)
        {
            Implementations.ApplicationEventsUtils.InvokeExiting(
                _applicationEvents,
                null,
                "ExitCmd",
                IsManualExit: true);
        }
    }
}
