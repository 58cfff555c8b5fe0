/*
 * Carries the historical job that JobHistorian passes to HistoricalJobAdded after storing it.
 */
using System;

namespace Melvitia.Core.JobHistorian
{
    public class HistoricalJobEventArgs : EventArgs
    {
        public HistoricalJobEventArgs(IHistoricalJob historicalJob)
        {
            HistoricalJob = historicalJob;
        }

        public IHistoricalJob HistoricalJob { get; }
    }
}
