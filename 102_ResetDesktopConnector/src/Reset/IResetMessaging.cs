using System;
using System.Collections.Generic;
using Melvitia.Common.Windows.Utilities.Reset.Exceptions;

namespace ResetDesktopConnector.Reset
{
    internal interface IResetMessaging
    {
        void ResetStepStarted(ResetStep currentStep);

        void ResetStepCompleted(IEnumerable<string> removedItems, ResetStep currentStep);

        void ResetStepFailed(string message, ResetStep currentStep);

        /// <returns>The text for the exception, or null when none is mapped to it.</returns>
        string GetResetExceptionMessage(Exception ex);
    }
}
