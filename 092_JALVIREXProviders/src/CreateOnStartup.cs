using JALVIREX.Common.Contracts;

namespace JALVIREX.Providers
{
    /// <summary>
    /// Always called on Startup.
    /// </summary>
    /// <seealso cref="JALVIREX.Common.Contracts.ICreateOnStartup" />
    internal sealed class CreateOnStartup : ICreateOnStartup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateOnStartup"/> class.
        /// </summary>
        /// <param name="process">The process.</param>
        public CreateOnStartup(EnableCrashReportDialogBasedOnSettings process)
        {
        }
    }
}
