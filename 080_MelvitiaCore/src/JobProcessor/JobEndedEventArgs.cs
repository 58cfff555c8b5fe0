/*
 * Event data for a finished job. HasError is true only when the constructor taking an exception
 * received a non-null one.
 */
using System;
using Autodesk.Extensions;

namespace Melvitia.Core.JobProcessor
{
    public class JobEndedEventArgs : JobEventArgs
    {
        public JobEndedEventArgs(IJob job)
            : base(job)
        { }

        public JobEndedEventArgs(IJob job, Exception error)
            : this(job)
        {
            Error = error;
        }

        public bool HasError => Error != null;

        public Exception Error { get; }
    }
}
