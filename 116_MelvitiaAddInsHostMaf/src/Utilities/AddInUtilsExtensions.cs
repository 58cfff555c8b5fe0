namespace Melvitia.AddIns.Host.Maf.Utilities
{
    /// <summary>
    /// Provides extension methods for <see cref="IAddInUtils"/>.
    /// </summary>
    public static class AddInUtilsExtensions
    {
        /// <summary>
        /// Calls CreateAddInProcess and tries to start the new <see cref="AddInProcess"/> until it is
        /// valid (i.e. ProcessId is not -1)
        /// </summary>
        /// <param name="addInUtils">Add-In utilities.</param>
        /// <returns>An <see cref="AddInProcess"/> for which ProcessId != -1</returns>
        public static IAddInProcess CreateAddInProcessWithRetryStart(this IAddInUtils addInUtils)
        {
            // The returned process has a valid ProcessId; otherwise an AddInException has been
            // thrown.
            IAddInProcess proc = addInUtils.CreateAddInProcess();
            addInUtils.WaitForValidProcessIdAndRetryStart(proc);
            return proc;
        }
    }
}
