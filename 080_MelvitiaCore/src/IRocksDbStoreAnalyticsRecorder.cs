/*
 * Records an analytics entry when a RocksDB store recovers from corruption, with the drive type
 * and the exception.
 */
using System;

namespace Melvitia.Core
{
    public interface IRocksDbStoreAnalyticsRecorder
    {
        void RecordCorruptionRecovery(string driveType, Exception exception);
    }
}
