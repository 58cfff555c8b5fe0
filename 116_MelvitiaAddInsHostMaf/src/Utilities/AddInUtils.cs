/*
 * Creates add-in processes from a factory on the configured platform and keeps starting them until
 * they report a process id. Retry count and startup timeout come from the injected settings.
 */
using Autodesk.Extensions;
using System;
using System.AddIn.Hosting;

namespace Melvitia.AddIns.Host.Maf.Utilities
{
    internal sealed class AddInUtils : IAddInUtils
    {
        public AddInUtils(IAddInFactory addInFactory, IAddInUtilsSettings settings)
        {
            _factory = addInFactory ?? throw new ArgumentNullException(nameof(addInFactory));
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        private readonly IAddInFactory _factory;
        private readonly IAddInUtilsSettings _settings;

        /// <inheritdoc />
        public IAddInProcess CreateAddInProcess()
        {
            // The startup timeout is applied before the process is returned, so it is in place
            // before any Start call.
            IAddInProcess process = _factory.CreateAddInProcess(_settings.AddInPlatform);

            TrySetStartupTimeBasedOnSettings(process);

            return process;
        }

        /// <inheritdoc />
        public void WaitForValidProcessIdAndRetryStart(IAddInProcess proc)
        {
            int retries = _settings.AddInStartupRetries;

            int retryCount = 0;
            AddInException mostRecentException = null;
            // A ProcessId of -1 means the process has not started. If it is already valid, Start
            // is never called.
            while (proc.ProcessId == -1)
            {
                // The post-increment allows retries + 1 attempts. With retries = 2, retryCount
                // runs 0, 1 and 2 with a Start each time, and at 3 the method throws. The thrown
                // exception carries the last failure's message, or a fixed message if no attempt
                // threw.
                if (retryCount++ > retries)
                {
                    throw new AddInException(
                        mostRecentException?.Message
                            ?? $"Failed to start {nameof(AddInProcess)} after {retries} retries",
                        mostRecentException);
                }

                // Only an AddInException is recorded and retried; any other exception from Start
                // escapes the loop.
                mostRecentException = TryAddInProcessStart(proc);
            }
        }

        private static AddInException TryAddInProcessStart(IAddInProcess proc)
        {
            try
            {
                proc.Start();
            }
            catch (AddInException ex)
            {
                return ex;
            }

            return null;
        }

        private void TrySetStartupTimeBasedOnSettings(IAddInProcess proc)
        {
            var httpTimeout = _settings.AddInStartupTimeout;
            // Without a configured timeout, the process keeps its own default.
            if (!httpTimeout.HasValue)
            {
                return;
            }

            try
            {
                proc.StartupTimeout = httpTimeout.Value;
            }
            catch (InvalidOperationException)
            {
                // StartupTimeout can only be set for a locally activated AddInProcess
                // and will throw an InvalidOperationException for remote process.
                // https://learn.microsoft.com/en-us/dotnet/api/system.addin.hosting.addinprocess.startuptimeout?view=netframework-4.8
            }
        }
    }
}
