using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.LiteDatabase;
using LiteDB;
using System;
using System.IO;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Core.Persistence
{
    /// <summary>
    /// Abstract base for services that operate on a direct LiteDB connection.
    /// Direct connections are not thread-safe, so all access -- including disposal -- must hold <see cref="DbLock"/>.
    /// Derived classes that maintain additional state dependent on the connection must synchronize on
    /// the same lock in their own <see cref="Dispose(bool)"/> override and call this base implementation.
    /// </summary>
    internal abstract class LiteDbDirectConnectionBase : IDisposable
    {
        private readonly ILiteDatabaseFactory _databaseFactory;
        private readonly IFileSystem _fileSystem;
        private readonly ILogger _logger;
        /// <summary>
        /// Validated as non-blank in the constructor; used both to open the connection and in
        /// failure and disposal messages.
        /// </summary>
        private readonly string _databaseLocation;
        /// <summary>
        /// Created on first use by ConnectDb and disposed only by Dispose; every read and write
        /// must hold DbLock.
        /// </summary>
        private ILiteDatabase? _db;
        private bool _disposed;

        /// <summary>
        /// Single lock serializing connection creation, collection work and disposal for this
        /// instance; derived classes must reuse it for connection-dependent state.
        /// </summary>
        protected readonly object DbLock = new object();

        protected LiteDbDirectConnectionBase(ILiteDatabaseFactory databaseFactory, string databaseLocation, IFileSystem fileSystem, ILogger logger)
        {
            _databaseFactory = databaseFactory ?? throw new ArgumentNullException(nameof(databaseFactory));
            _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            Check.IsNotNullOrWhitespace(databaseLocation, nameof(databaseLocation));

            _databaseLocation = databaseLocation;
        }

        protected string DatabaseLocation => _databaseLocation;

        /// <summary>
        /// Lazily creates a direct connection to the database at <see cref="DatabaseLocation"/> and runs
        /// <see cref="InitializeDatabase"/> exactly once before returning it.
        ///
        /// MUST be called with <see cref="DbLock"/> held.
        /// </summary>
        protected ILiteDatabase ConnectDb()
        {
            if (_db == null)
            {
                IFileInfo fileInfo = _fileSystem.CreateFileInfo(_databaseLocation);
                // A bare file name may have no directory; the folder is created first so opening
                // the database does not fail on a missing path.
                if (fileInfo.Directory != null)
                {
                    _fileSystem.CreateDirectory(fileInfo.Directory.FullName);
                }

                // Assigned only after initialization succeeds, so a failed attempt leaves _db null
                // and the next call tries again from scratch.
                _db = CreateAndInitializeDatabase();
            }

            return _db;
        }

        private ILiteDatabase CreateAndInitializeDatabase()
        {
            ILiteDatabase db = _databaseFactory.CreateDirectLiteDatabaseForLocation(_databaseLocation);
            try
            {
                InitializeDatabase(db);
            }
            catch
            {
                // Don't leak an opened connection if one-time initialization fails - dispose it
                // and let the exception propagate so the next call retries rather than reusing
                // a cached, partially initialized handle.
                db.Dispose();
                throw;
            }

            return db;
        }

        /// <summary>
        /// Performs one-time initialization of a newly created connection (e.g. ensuring indexes exist).
        ///
        /// Runs exactly once per connection and MUST be called with <see cref="DbLock"/> held.
        /// </summary>
        protected virtual void InitializeDatabase(ILiteDatabase db)
        {
        }

        /// <summary>
        /// Runs <paramref name="work"/> against the collection returned by <paramref name="getCollection"/>
        /// via <see cref="SyncEngine.LiteDbUtil.RunWithCollectionThrowing{TDocument,TResult}"/> under this
        /// connection's <see cref="DbLock"/> (which serializes access to it), reporting any failure
        /// with a message attributed to this database.
        /// <paramref name="operationClause"/> describes the operation (e.g. "save") and
        /// <paramref name="storeName"/> the store (e.g. "mapping database").
        /// </summary>
        protected void RunWithCollection<TDocument>(
            Func<ILiteCollection<TDocument>> getCollection, Action<ILiteCollection<TDocument>> work,
            string operationClause, string storeName)
        {
            // The action is adapted to a function with a throwaway bool result so both forms share
            // the one implementation below.
            RunWithCollection<TDocument, bool>(getCollection, work.ToFunc(), operationClause, storeName);
        }

        /// <inheritdoc cref="RunWithCollection{TDocument}(Func{ILiteCollection{TDocument}},Action{ILiteCollection{TDocument}},string,string)"/>
        /// <returns>The result of <paramref name="work"/>.</returns>
        protected TResult RunWithCollection<TDocument, TResult>(
            Func<ILiteCollection<TDocument>> getCollection, Func<ILiteCollection<TDocument>, TResult> work,
            string operationClause, string storeName)
        {
            // Example: operationClause "save" and storeName "mapping database" give "Failed to
            // save mapping database at '<location>'".
            string failureMessage = $"Failed to {operationClause} {storeName} at '{DatabaseLocation}'";
            return SyncEngine.LiteDbUtil.RunWithCollectionThrowing(DbLock, getCollection, work, failureMessage);
        }

        /// <inheritdoc cref="RunWithCollection{TDocument}(Func{ILiteCollection{TDocument}},Action{ILiteCollection{TDocument}},string,string)"/>
        /// <param name="wrapException">
        /// Converts a caught failure into the exception to throw.
        /// </param>
        protected void RunWithCollection<TDocument>(
            Func<ILiteCollection<TDocument>> getCollection, Action<ILiteCollection<TDocument>> work,
            string operationClause, string storeName, Func<string, Exception, Exception> wrapException)
        {
            RunWithCollection<TDocument, bool>(getCollection, work.ToFunc(), operationClause, storeName, wrapException);
        }

        /// <inheritdoc cref="RunWithCollection{TDocument}(Func{ILiteCollection{TDocument}},Action{ILiteCollection{TDocument}},string,string,Func{string,Exception,Exception})"/>
        /// <returns>The result of <paramref name="work"/>.</returns>
        protected TResult RunWithCollection<TDocument, TResult>(
            Func<ILiteCollection<TDocument>> getCollection, Func<ILiteCollection<TDocument>, TResult> work,
            string operationClause, string storeName, Func<string, Exception, Exception> wrapException)
        {
            string failureMessage = $"Failed to {operationClause} {storeName} at '{DatabaseLocation}'";
            return SyncEngine.LiteDbUtil.RunWithCollectionThrowing(DbLock, getCollection, work, failureMessage, wrapException);
        }

        #region IDisposable

        /// <summary>
        /// Disposes of this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Virtual dispose method for allowing subclasses to override if necessary.
        /// </summary>
        /// <param name="disposing"><c>true</c> if this method is being called via <see cref="Dispose()"/>,
        /// <c>false</c> if being called within the class finalizer</param>
        protected virtual void Dispose(bool disposing)
        {
            // Finalizer path does nothing: the connection is another managed object that may
            // already have been finalized, and taking the lock there is not wanted.
            if (!disposing)
                return;

            // Direct connections are not thread-safe, so disposal must be serialized against any
            // other use of the connection (and other Dispose calls).
            lock (DbLock)
            {
                // Makes Dispose idempotent; a second or concurrent call returns once the first has
                // run.
                if (_disposed)
                    return;
                // Set before disposing the connection, so even if closing throws, disposal is not
                // attempted again.
                _disposed = true;

                try
                {
                    // Null when no connection was ever opened, in which case there is nothing to
                    // close.
                    _db?.Dispose();
                }
                catch (IOException ioe)
                {
                    // Only log: a failure while closing the connection must not fail the process.
                    _logger.Log(LogType.Warning, null, null, ioe, "Suppressed I/O failure (e.g. disk full) while disposing LiteDB connection at '{DatabaseLocation}'. Unflushed pages recover from the log on next open.", DatabaseLocation);
                }
                catch (LiteException le)
                {
                    // Suppress it so it can't fail the whole process; any unflushed pages are
                    // recovered from the log on next open.
                    _logger.Log(LogType.Warning, null, null, le, "Suppressed LiteDB failure while disposing connection at '{DatabaseLocation}'. Unflushed pages recover from the log on next open.", DatabaseLocation);
                }
            }
        }

        #endregion // IDisposable
    }
}
