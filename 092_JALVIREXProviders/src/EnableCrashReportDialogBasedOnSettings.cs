using JALVIREX.Common.Contracts;

namespace JALVIREX.Providers
{
    /// <summary>
    /// enable the crash reporter dialog only if the custom cfg says so.  call this somewhere between
    /// Initialize and Attach.
    /// </summary>
    public sealed class EnableCrashReportDialogBasedOnSettings
    {
        /// <summary>
        /// enable the crash reporter dialog only if the custom cfg says so.  call this somewhere between
        /// Initialize and Attach.
        /// </summary>
        /// <param name="settings">backing store for this setting.</param>
        public EnableCrashReportDialogBasedOnSettings(IAppSettings settings)
        {
            // A missing, empty or unparsable setting leaves enableDialog false, so the dialog
            // stays off unless the value parses as true.
            bool enableDialog;
            bool.TryParse(settings.GetOptionalAppSettingValue(
                "Provider.EnableCrashReportDialog"), out enableDialog);

            // if crash report dialog is disabled then turn off crash handling
            if (!enableDialog)
            {
                // The flags are OR'd onto the current mode so any error-mode bits already set by
                // the process are kept; this only adds the suppression bits.
                NativeMethods.SetErrorMode(
                    NativeMethods.GetErrorMode()
                    | ErrorModes.SEM_NOGPFAULTERRORBOX
                    | ErrorModes.SEM_FAILCRITICALERRORS);
            }
        }
    }
}
