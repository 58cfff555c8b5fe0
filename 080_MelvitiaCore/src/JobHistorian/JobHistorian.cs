/*
 * Records completed jobs in injected storage and reads them back, purging the storage once before
 * the first read. AddJob stores a job and then raises HistoricalJobAdded with it, so handlers run
 * after the job is stored.
 */
using System;
using System.Collections.Generic;
using Autodesk.Common.Logging;
using Melvitia.Core.JobHistorian.Persistence;
using ILogger = Autodesk.Common.Logging.ILogger;


namespace Melvitia.Core.JobHistorian
{
    public sealed class JobHistorian : IJobHistorian
    {
        public JobHistorian(IJobHistorianStorage storage)
        {
            _storage = storage;
        }

        public IEnumerable<IHistoricalJob> GetAllJobs()
        {
            // The purge runs only on the first read through GetAllJobs or GetJobs;
            // GetHistoricalJobUniqueIds reads without it.
            if (!_initialStoragePurgeComplete)
            {
                PurgeStorage();
            }

            return _storage.GetAllHistoricalJobs();
        }

        public IEnumerable<IHistoricalJob> GetJobs(DateTime startDateTime)
        {
            if (!_initialStoragePurgeComplete)
            {
                PurgeStorage();
            }

            return _storage.GetHistoricalJobs(startDateTime);
        }

        public void AddJob(IHistoricalJob job)
        {
            _storage.Add(job);
            HistoricalJobAdded?.Invoke(this, new HistoricalJobEventArgs(job));
        }

        public event EventHandler<HistoricalJobEventArgs> HistoricalJobAdded;

        public IReadOnlyList<Guid> GetHistoricalJobUniqueIds(DateTime startTime, DateTime endTime)
        {
            return _storage.GetHistoricalJobUniqueIds(startTime, endTime);
        }

        private void PurgeStorage()
        {
            _storage.Purge();
            // The flag is set only after Purge returns, so a purge that throws is tried again on
            // the next read.
            _initialStoragePurgeComplete = true;
        }

        private readonly IJobHistorianStorage _storage;
        private bool _initialStoragePurgeComplete;
    }
}
