/*
 * Runs work with no lock and translates only RocksDbException, including subclasses, into a
 * StorageException marked not retryable; other exceptions are not selected for wrapping.
 */
using System;

using Autodesk.Extensions;

using Melvitia.Common.Contracts.Storage;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Synchronization;

using RocksDbSharp;

namespace SyncEngine
{
    internal static class RocksDbUtil
    {
        internal static void RunThrowing(Action work, string message)
        {
            RunThrowing(work.ToFunc(), message);
        }

        internal static TResult RunThrowing<TResult>(Func<TResult> work, string message)
        {
            return ExceptionUtils.WrapExceptions(work, message, ShouldWrapAsStorageException, WrapStorageException);
        }

        private static bool ShouldWrapAsStorageException(Exception ex)
        {
            return ex is RocksDbException;
        }

        /// <summary>
        /// Unlike the LiteDB helper, this has no access-denied special case and no retry check; the
        /// flag is fixed at false.
        /// </summary>
        private static StorageException WrapStorageException(string message, Exception innerException)
        {
            return new StorageException(message, innerException, false);
        }
    }
}
