/*
 * Runs LiteDB work inside a transaction, under a lock on a caller-supplied gate object, or under
 * that lock with exception translation into StorageException. Action overloads turn the work into
 * a bool-returning Func with ToFunc and forward to the generic overload, so each call ends in a
 * TResult version. The throwing variants go through ExceptionUtils.WrapExceptions, using
 * ShouldWrapAsStorageException to choose which exceptions to translate, and WrapStorageException
 * unless the caller supplies its own wrapper.
 */
using System;
using System.IO;

using Autodesk.Extensions;

using Melvitia.Common.Contracts.Storage;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.Synchronization;

using LiteDB;

namespace SyncEngine
{
    public static class LiteDbUtil
    {
        private const int RetryableErrorCode = 120;

        public static void RunInTransaction(ILiteDatabase db, Action work)
        {
            RunInTransaction(db, work.ToFunc());
        }

        /// <summary>
        /// Commit sits inside the try, so a failing commit is rolled back too. Any exception,
        /// whether from the work or the commit, is rethrown unchanged after the rollback.
        /// </summary>
        public static TResult RunInTransaction<TResult>(ILiteDatabase db, Func<TResult> work)
        {
            db.BeginTrans();
            try
            {
                TResult result = work();
                db.Commit();

                return result;
            }
            catch
            {
                db.Rollback();
                throw;
            }
        }

        public static void RunWithCollection<TDocument>(object gate, Func<ILiteCollection<TDocument>> getCollection, Action<ILiteCollection<TDocument>> work)
        {
            Func<ILiteCollection<TDocument>, bool> boolReturningAction = work.ToFunc();
            RunWithCollection(gate, getCollection, boolReturningAction);
        }

        /// <summary>
        /// The collection is fetched inside the lock, so getCollection and the work run as one
        /// locked step; nothing here translates exceptions.
        /// </summary>
        public static TResult RunWithCollection<TDocument, TResult>(object gate, Func<ILiteCollection<TDocument>> getCollection, Func<ILiteCollection<TDocument>, TResult> work)
        {
            return LockUtil.RunLocked(gate, () => work(getCollection()));
        }

        public static void RunWithCollectionThrowing<TDocument>(
            object gate,
            Func<ILiteCollection<TDocument>> getCollection,
            Action<ILiteCollection<TDocument>> work,
            string message)
        {
            RunWithCollectionThrowing(gate, getCollection, work, message, WrapStorageException);
        }

        public static TResult RunWithCollectionThrowing<TDocument, TResult>(
            object gate,
            Func<ILiteCollection<TDocument>> getCollection,
            Func<ILiteCollection<TDocument>, TResult> work,
            string message)
        {
            return RunWithCollectionThrowing(gate, getCollection, work, message, WrapStorageException);
        }

        public static void RunWithCollectionThrowing<TDocument>(
            object gate,
            Func<ILiteCollection<TDocument>> getCollection,
            Action<ILiteCollection<TDocument>> work,
            string message,
            Func<string, Exception, Exception> wrapException)
        {
            Func<ILiteCollection<TDocument>, bool> boolReturningAction = work.ToFunc();
            RunWithCollectionThrowing(
                gate,
                getCollection,
                boolReturningAction,
                message,
                wrapException);
        }

        public static TResult RunWithCollectionThrowing<TDocument, TResult>(
            object gate,
            Func<ILiteCollection<TDocument>> getCollection,
            Func<ILiteCollection<TDocument>, TResult> work,
            string message,
            Func<string, Exception, Exception> wrapException)
        {
            // getCollection runs inside the wrapped, locked call, so failures obtaining the
            // collection are translated the same way as failures in the work.
            return RunUnderLockThrowing(gate, () => work(getCollection()), message, wrapException);
        }

        public static void RunUnderLockThrowing(object gate, Action work, string message)
        {
            Func<bool> boolReturningAction = work.ToFunc();
            RunUnderLockThrowing(gate, boolReturningAction, message);
        }

        public static TResult RunUnderLockThrowing<TResult>(
            object gate,
            Func<TResult> work,
            string message,
            Func<string, Exception, Exception> wrapException)
        {
            return ExceptionUtils.WrapExceptions(
                () => LockUtil.RunLocked(gate, work),
                message,
                ShouldWrapAsStorageException,
                wrapException);
        }

        public static TResult RunUnderLockThrowing<TResult>(object gate, Func<TResult> work, string message)
        {
            return RunUnderLockThrowing(gate, work, message, WrapStorageException);
        }

        public static void RunThrowing(Action work, string message)
        {
            RunThrowing(work.ToFunc(), message);
        }

        /// <summary>
        /// Same translation as the locked variants, but no lock is taken.
        /// </summary>
        public static TResult RunThrowing<TResult>(Func<TResult> work, string message)
        {
            return ExceptionUtils.WrapExceptions(work, message, ShouldWrapAsStorageException, WrapStorageException);
        }

        /// <summary>
        /// Matches these types and their subclasses, except that a plain Exception matches only
        /// when its runtime type is exactly Exception. Any other exception is not selected for
        /// wrapping.
        /// </summary>
        private static bool ShouldWrapAsStorageException(Exception ex)
        {
            return ex is LiteException
                || ex is IOException
                || ex is UnauthorizedAccessException
                || ex is ArgumentOutOfRangeException
                || ex.GetType() == typeof(Exception);
        }

        /// <summary>
        /// An IOException counts as retryable, and a LiteException only when its ErrorCode equals
        /// RetryableErrorCode; everything else, including UnauthorizedAccessException, does not.
        /// </summary>
        public static bool IsRetryable(Exception ex)
        {
            return
                ex is IOException ||
                ex is LiteException LiteException && LiteException.ErrorCode == RetryableErrorCode;
        }

        private static StorageException WrapStorageException(string message, Exception innerException)
        {
            // UnauthorizedAccessException means we don't have permission to read-write this file in the
            // user's local file system, and it's unlikely to spontaneously be recovered from, caller must deal with it.
            if (innerException is UnauthorizedAccessException)
            {
                return new StorageAccessDeniedException(message, innerException);
            }

            // The retry flag comes from IsRetryable. For example, an IOException yields a
            // retryable StorageException and an ArgumentOutOfRangeException a non-retryable one.
            return new StorageException(message, innerException, IsRetryable(innerException));
        }
    }
}
