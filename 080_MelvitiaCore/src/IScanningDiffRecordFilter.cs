/*
 * Reports whether a diff record under the subscription root still has a pending scan.
 */
using Autodesk.Common.IO;
using SyncEngine.Model;

namespace Melvitia.Core
{
    internal interface IScanningDiffRecordFilter
    {
        bool CheckDiffRecordHasPendingScan(DiffRecord record, FileSystemPath subscriptionRoot);
    }
}
