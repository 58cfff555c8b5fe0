/*
 * Picks the job filter for delete confirmation: scan jobs only while confirmation is pending,
 * otherwise every job.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core.JobProcessor
{
    internal sealed class DeleteConfirmationJobFilterProvider : IDeleteConfirmationJobFilterProvider
    {
        public IJobFilter GetJobFilter(bool deleteConfirmationNeeded)
        {
            if (deleteConfirmationNeeded)
            {
                return JobFilter.ScanOnly;
            }

            return JobFilter.AllowAll;
        }
    }
}
