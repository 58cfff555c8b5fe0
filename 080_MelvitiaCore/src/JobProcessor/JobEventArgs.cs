/*
 * Event data carrying the job that an event concerns.
 */
using System;
using Autodesk.Extensions;

namespace Melvitia.Core.JobProcessor
{
    public class JobEventArgs : EventArgs
    {
        public JobEventArgs(IJob job)
        {
            Job = job;
        }

        public IJob Job { get; }
    }
}
