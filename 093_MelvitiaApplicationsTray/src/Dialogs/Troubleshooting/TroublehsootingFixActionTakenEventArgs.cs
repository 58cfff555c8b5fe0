/*
 * Carries the outcome of a Fix All action and whether the troubleshooting dialog should be
 * reopened. The local-scan view model pairs Success with no relaunch and RepairWorkspaceError with
 * a relaunch.
 */
using System;

namespace Melvitia.Applications.Tray.Dialogs.Troubleshooting
{
    public class TroublehsootingFixActionTakenEventArgs : EventArgs
    {
        public TroublehsootingFixActionTakenEventArgs(FixAllResultType fixAllResult, bool relaunchTroubleshootingDialog)
        {
            FixAllResult = fixAllResult;
            RelaunchTroubleshootingDialog = relaunchTroubleshootingDialog;
        }

        public FixAllResultType FixAllResult
        {
            get;
        }

        public bool RelaunchTroubleshootingDialog
        {
            get;
        }

        public enum FixAllResultType
        {
            Success,
            RepairWorkspaceError,
        }
    }
}
