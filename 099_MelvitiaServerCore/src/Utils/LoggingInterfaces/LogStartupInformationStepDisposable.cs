/*
 * Times one named startup step from construction to Dispose, then reports the step name and
 * elapsed seconds through the core logger's AdpLogger. The stopwatch is handed to a
 * StopwatchStartAndStop wrapper at construction. CurrentElapsedTime reads that same stopwatch
 * while the step is running.
 */
using System;
using System.Diagnostics;
using Melvitia.Common.Utilities.General;
using Autodesk.Extensions;


namespace Melvitia.Server.Core.Utils.LoggingInterfaces
{
    public sealed class LogStartupInformationStepDisposable : IDisposable
    {
        private readonly StopwatchStartAndStop _swDisposable;
        private readonly Stopwatch _sw = new();
        private readonly string _stepName;
        private readonly ICoreLogger _iCoreLogger;

        public LogStartupInformationStepDisposable(ICoreLogger iCoreLogger, string stepName)
        {
            Check.IsNotNull(iCoreLogger, nameof(iCoreLogger));
            Check.IsNotNull(stepName, nameof(stepName));
            _iCoreLogger = iCoreLogger;
            _stepName = stepName;
            _swDisposable = new StopwatchStartAndStop(_sw);
        }

        public TimeSpan CurrentElapsedTime => _sw.Elapsed;

        public void Dispose()
        {
            // The wrapper is disposed before Elapsed is read, so the logged seconds are taken
            // after it is done with the stopwatch.
            _swDisposable.Dispose();
            _iCoreLogger.AdpLogger.StartupInformationStep(_stepName, _sw.Elapsed.TotalSeconds);
            GC.SuppressFinalize(this);
        }
    }
}
