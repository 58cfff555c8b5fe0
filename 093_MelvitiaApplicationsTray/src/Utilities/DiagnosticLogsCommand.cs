/*
 * Builds one diagnostic-logs UI command from the injected factory, using the tray's configured
 * logs directory, the product name and the product icon. Each Execute call runs that same command.
 */
namespace Melvitia.Applications.Tray.Utilities
{
    using Autodesk.Extensions;
    using Melvitia.Branding.Properties;
    using Melvitia.DiagnosticLogs;
    using System.Drawing;

    /// <inheritdoc />
    internal sealed class DiagnosticLogsCommand : IDiagnosticLogsCommand
    {
        /// <summary>
        /// These static readonly values are read once, when the class is first used, and every
        /// instance shares them.
        /// </summary>
        private static readonly string _diagnosticLogsDir = TrayConfigurationSettings.DiagnosticLogsDirectory;
        private static readonly string _productName = Resources.ProductName;
        private static readonly Icon _productIcon = ProductIcon.Get();
        private readonly IDiagnosticLogsUICommand _diagnosticLogsUICommand;

        public DiagnosticLogsCommand(IDiagnosticLogsUICommandFactory diagnosticLogsUICommandFactory)
        {
            // Checking here makes a null factory fail in the constructor, before Create is called.
            Check.IsNotNull(diagnosticLogsUICommandFactory, nameof(diagnosticLogsUICommandFactory));
            this._diagnosticLogsUICommand =
                diagnosticLogsUICommandFactory.Create(_diagnosticLogsDir, _productName, _productIcon);
        }

        /// <inheritdoc />
        public void Execute() => this._diagnosticLogsUICommand.Execute();
    }
}
