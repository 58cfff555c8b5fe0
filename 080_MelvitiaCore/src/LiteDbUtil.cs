using System;
using System.IO;
using Autodesk.Common;
using Melvitia.Common.Contracts.Storage;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Synchronization;
using LiteDB;

namespace Melvitia.Core
{
    /// <summary>
    /// Helper methods for using LiteDB
    /// </summary>
    internal static class LiteDbUtil
    {
        /// <summary>
        /// Runs work inside an explicit transaction. RunWithCollection will use the transaction because
        /// LiteDB defaults to AutoTransaction = true.
        /// </summary>
        internal static void RunInTransaction(ILiteDatabase db, Action work)
            => RunInTransaction(db, work.ToFunc());

        /// <summary>
        /// Runs work inside an explicit transaction and returns the work function's return value.
        /// </summary>
        internal static TResult RunInTransaction<TResult>(ILiteDatabase db, Func<TResult> work)
        {
            // The transaction opens before the try block, so a failure to begin it propagates
            // without a rollback.
            db.BeginTrans();

            try
            {
                var result = work();
                db.Commit();
                return result;
            }
            catch
            {
                // Any exception from the work or from Commit rolls back and is rethrown unchanged;
                // nothing is wrapped here.
                db.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Apply an action to a document collection under a lock. This assumes that your database context
        /// is configured with AutoTransaction = true so that every operation on the collection will be
        /// inside a transaction
        /// </summary>
        /// <param name="work">Function that takes the lock and acts on the collection</param>
        internal static void RunWithCollection<TDocument>(object gate, Func<ILiteCollection<TDocument>> getCollection,
            Action<ILiteCollection<TDocument>> work)
        {
            // Convert the void action to a boolean function in order to reuse the function version.
            var function = work.ToFunc<ILiteCollection<TDocument>>();

            // Both overloads share the same lock, so a void action and a value-returning function
            // on one gate never run concurrently.
            RunWithCollection(gate, getCollection, function);
        }

        /// <summary>
        /// Apply an action to a document collection under a lock. This assumes that your database context
        /// is configured with AutoTransaction = true so that every operation on the collection will be
        /// inside a transaction
        /// </summary>
        /// <returns>Return value of function</returns>
        internal static TResult RunWithCollection<TDocument, TResult>(object gate,
            Func<ILiteCollection<TDocument>> getCollection, Func<ILiteCollection<TDocument>, TResult> work)
        {
            return gate.RunLocked(() =>
            {
                // The collection is fetched inside the lock, so getCollection itself is also
                // serialised by the gate.
                return work(getCollection());
            });
        }

        /// <summary>
        /// Version of RunWithCollection which wraps exceptions in a StorageException
        /// </summary>
        internal static void RunWithCollectionThrowing<TDocument>(object gate,
            Func<ILiteCollection<TDocument>> getCollection, Action<ILiteCollection<TDocument>> work, string message)
        {
            RunWithCollectionThrowing(gate, getCollection, work, message, WrapStorageException);
        }

        /// <summary>
        /// Version of RunWithCollection which wraps exceptions in a StorageException
        /// </summary>
        internal static TResult RunWithCollectionThrowing<TDocument, TResult>(
            object gate, Func<ILiteCollection<TDocument>> getCollection,
            Func<ILiteCollection<TDocument>, TResult> work, string message)
        {
            return RunWithCollectionThrowing(gate, getCollection, work, message, WrapStorageException);
        }

        /// <summary>
        /// Version of RunWithCollection which wraps exceptions in the exception type returned by the
        /// wrapException function
        /// </summary>
        internal static void RunWithCollectionThrowing<TDocument>(object gate,
            Func<ILiteCollection<TDocument>> getCollection, Action<ILiteCollection<TDocument>> work, string message,
            Func<string, Exception, Exception> wrapException)
        {
            // Convert the void action to a boolean function in order to reuse the function version.
            var function = work.ToFunc();

            RunWithCollectionThrowing(gate, getCollection, function, message, wrapException);
        }

        /// <summary>
        /// Version of RunWithCollection which wraps exceptions in the exception type returned by the
        /// wrapException function
        /// </summary>
        internal static TResult RunWithCollectionThrowing<TDocument, TResult>(object gate,
            Func<ILiteCollection<TDocument>> getCollection, Func<ILiteCollection<TDocument>, TResult> work,
            string message, Func<string, Exception, Exception> wrapException)
        {
            // Only the call to getCollection and the work run under the lock; wrapping happens
            // outside it, after the lock is released.
            return RunUnderLockThrowing(gate,
                () => work(getCollection()),
                message,
                wrapException);
        }

        /// <summary>
        /// Version of RunUnderLock which wraps exceptions in a StorageException
        /// </summary>
        internal static void RunUnderLockThrowing(object gate, Action work,
            string message)
        {
            var func = work.ToFunc();
            RunUnderLockThrowing(gate, func, message);
        }

        /// <summary>
        /// Version of RunUnderLock which wraps exceptions in the exception type returned by the wrapException
        /// function
        /// </summary>
        internal static TResult RunUnderLockThrowing<TResult>(
            object gate, Func<TResult> work,
            string message, Func<string, Exception, Exception> wrapException)
        {
            // Only LiteException and IOException are wrapped; any other exception passes through
            // as thrown.
            return ExceptionUtils.WrapExceptions(
               () => gate.RunLocked(work),
               message,
               ShouldWrapAsStorageException,
               wrapException);
        }

        /// <summary>
        /// Version of RunUnderLock which wraps exceptions in a StorageException
        /// </summary>
        internal static TResult RunUnderLockThrowing<TResult>(object gate, Func<TResult> work, string message)
        {
            return RunUnderLockThrowing(gate, work, message, WrapStorageException);
        }

        /// <summary>
        /// This predicate decides which failures become storage exceptions, while IsRetryable
        /// decides which of those may be retried.
        /// </summary>
        private static bool ShouldWrapAsStorageException(Exception ex) => ex is LiteException || ex is IOException;

        internal static bool IsRetryable(Exception ex)
        {
            // An IOException is always retryable, and a LiteException only when its ErrorCode is
            // LOCK_TIMEOUT; every other exception, including null, is not.
            return ex is IOException || (ex as LiteException)?.ErrorCode == LiteException.LOCK_TIMEOUT;
        }

        private static StorageException WrapStorageException(string message, Exception innerException)
        {
            // The retryable flag is computed from the inner exception, so callers can read it
            // without inspecting the cause.
            return new StorageException(message, innerException, IsRetryable(innerException));
        }
    }
}
