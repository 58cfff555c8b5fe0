using Melvitia.Common.Utilities.Exceptions;
using System.IO;
using System.Runtime.InteropServices;

namespace Melvitia.Core.Exceptions
{
    /// <summary>
    /// Interface for a classifier that can handle diverse types of <see cref="IOException"/>, expected
    /// while scanning the OS filesystem. Using the Win32 <see cref="COMException.ErrorCode"/>, it
    /// can identify and classify the exception based on the <see cref="IOErrorCode"/>. Further, with
    /// specific prefixes in their messages, this classifier can identify <see cref="SyncErrorCode"/>,
    /// reported via Win32 calls, e.g., by the Rcs cloud file provider library.
    /// </summary>
    internal interface IIOExceptionClassifier
    {
        /// <summary>
        /// Look at the given exception and return the classification as an <see cref="IOErrorCode"/>.
        /// </summary>
        /// <param name="exception">An exception to look at.</param>
        /// <returns></returns>
        IOErrorCode Classify(IOException exception);
    }
}
