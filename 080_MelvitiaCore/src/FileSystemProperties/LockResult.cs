/*
 * Describes the outcome of comparing a file's lock state with its cached state as one of three
 * nested cases: first seen, changed with both current and previous info, or unchanged.
 */
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.Core.FileSystemProperties
{
    internal abstract class LockResult
    {
        /// <summary>
        /// The protected constructor stops callers from instantiating the base directly, so results
        /// are built as the nested case types.
        /// </summary>
        protected LockResult(){ }

        public class LockStatusInitialized : LockResult
        {
            public LockStatusInitialized(FileLockInformation current)
            {
                this.Current = current;
            }

            public FileLockInformation Current { get; }
        }

        public class LockStatusChanged : LockResult
        {
            public LockStatusChanged(FileLockInformation current, FileLockInformation previous)
            {
                this.Current = current;
                this.Previous = previous;
            }

            public FileLockInformation Current { get; }
            public FileLockInformation Previous { get; }
        }

        public class LockStatusUnchanged : LockResult
        {
            public LockStatusUnchanged(FileLockInformation current)
            {
                this.Current = current;
            }

            public FileLockInformation Current { get; }
        }
    }
}
