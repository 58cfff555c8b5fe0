/*
 * Builds DiagnosticLogsUICommand instances that all share one creator, checked once here. The
 * directory, product name and icon vary per call. Create only invokes the stored delegate, so
 * those three are validated by the command constructor.
 */
using System;
using System.Drawing;
using Autodesk.Extensions;

namespace Melvitia.DiagnosticLogs
{
    internal sealed class DiagnosticLogsUICommandFactory : IDiagnosticLogsUICommandFactory
    {
        public DiagnosticLogsUICommandFactory(IDiagnosticLogsCreator diagnosticLogsCreator)
        {
            Check.IsNotNull(diagnosticLogsCreator, nameof(diagnosticLogsCreator));

            _createFunc = (diagnosticLogsDir, productName, icon) =>
                new DiagnosticLogsUICommand(diagnosticLogsCreator, diagnosticLogsDir, productName, icon);
        }

        public IDiagnosticLogsUICommand Create(string diagnosticLogsDir, string productName, Icon icon) =>
            _createFunc(diagnosticLogsDir, productName, icon);

        private readonly Func<string, string, Icon, IDiagnosticLogsUICommand> _createFunc;
    }
}
