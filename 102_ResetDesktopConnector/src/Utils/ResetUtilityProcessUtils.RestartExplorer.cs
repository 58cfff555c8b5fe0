namespace ResetDesktopConnector.Utils
{
    internal sealed partial class ResetUtilityProcessUtils
    {
        private const string ExplorerProcess = "explorer";
        private const int ExplorerExitTimeoutMilliseconds = 10000;

        /// <summary>
        /// Explorer keeps the removed shell extensions loaded until it restarts. Where no Explorer
        /// runs there is nothing to restart; where Windows brings it back by itself after it ends,
        /// it is not started a second time.
        /// </summary>
        public void RestartExplorerIfRequired()
        {
            var explorers = _processMethods.GetProcessesByName(ExplorerProcess);
            if (explorers.Length == 0)
            {
                return;
            }

            foreach (var explorer in explorers)
            {
                using (explorer)
                {
                    explorer.Kill();
                    explorer.WaitForExit(ExplorerExitTimeoutMilliseconds);
                }
            }

            if (_processMethods.GetProcessesByName(ExplorerProcess).Length == 0)
            {
                _processMethods.Start(ExplorerProcess + ".exe");
            }
        }
    }
}
