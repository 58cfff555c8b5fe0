/*
 * Persists synchronization state in a SQLite file through SqlNado, using one entry table per
 * registered endpoint plus shared tables for changes, jobs, job-change links and downloads. The
 * constructor resolves the file path, can back up or delete the existing file, opens the database
 * and creates the shared tables. AddEndPoint creates an endpoint's prefixed entry table and
 * records its identifier, so Reset can rebuild that table later. Nested builder classes map the
 * state types to tables, prefix entry tables with the endpoint identifier and add a unique
 * ParentId/Name index. Most mutating methods raise Event after they succeed, and transactions are
 * plain deferred transactions, named savepoints or no-ops, depending on construction options.
 */
using callback.ShellBoost.Core.Ipc;
using callback.ShellBoost.Core.Utilities;
using SqlNado;
using SqlNado.Utilities;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

#nullable enable

namespace callback.ShellBoost.Core.Synchronization
{
    sealed class SQLiteStateProvider : ISyncStateProvider, ISyncStateProvider2, ISyncStateProviderEvents, IServiceProvider
    {
        /// <summary>
        /// The single open connection. Every read, write, transaction and schema change goes
        /// through it, and Dispose closes it.
        /// </summary>
        readonly SyncDb _db;
        /// <summary>
        /// Registered endpoint identifiers used as a set, with values always null and keys compared
        /// case-insensitively. Reset walks it to recreate each endpoint's entry table after
        /// dropping everything.
        /// </summary>
        readonly ConcurrentDictionary<string, object?> _endPoints = new ConcurrentDictionary<string, object?>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Absolute path of the database file, which is also the source file that Backup copies.
        /// </summary>
        readonly string _filePath;
        /// <summary>
        /// When true, BeginTransaction, CommitTransaction and RollbackTransaction return
        /// immediately, so DeleteChanges runs its statements without any transaction.
        /// </summary>
        readonly bool _disableTransactions;
        /// <summary>
        /// Selects named SAVEPOINTs (the default) over one deferred transaction. Savepoints can
        /// nest, while a second plain BEGIN inside an open transaction is an error in SQLite.
        /// </summary>
        readonly bool _useSavePoints;
        /// <summary>
        /// Shared load options that cap a query at one row. Single-record lookups such as
        /// GetChange, GetEntry and GetEntryByName reuse them.
        /// </summary>
        readonly SQLiteLoadOptions _limitOne;

        /// <summary>
        /// Win32 call that creates a console for the process. It is used only when the supplied
        /// logger is of an unrecognized type, so ConsoleLogger output has somewhere to go.
        /// </summary>
        [DllImport("kernel32")]
        static extern bool AllocConsole();

        /// <summary>
        /// Raised synchronously on the calling thread through OnEvent. Handlers receive the
        /// operation type, an optional result and the arguments of the call.
        /// </summary>
        public event EventHandler<SyncStateProviderEventArgs>? Event;

        /// <summary>
        /// Reads every setting from the optional properties dictionary, then opens the database and
        /// creates the shared tables. The order matters: path resolution, optional backup, optional
        /// deletion, opening, logger setup and schema creation.
        /// </summary>
        public SQLiteStateProvider(string multiPointIdentifier, IDictionary<string, object?>? properties)
        {
            if (multiPointIdentifier == null) throw new ArgumentNullException(nameof(multiPointIdentifier));
            // basePath defaults to this type's namespace, which becomes a folder under
            // LocalApplicationData.
            var basePath = properties.GetNullifiedValue("basePath") ?? this.GetType().Namespace;

            _filePath = properties.GetNullifiedValue("filepath");
            if (_filePath == null)
            {
                // Without a folderId, the IPC server's folder id is used in "N" format (32 hex
                // digits, no dashes), so each folder gets its own subdirectory.
                var folderId = properties.GetNullifiedValue("folderId");
                if (folderId == null)
                {
                    folderId = IpcServer.Default.FolderId.ToString("N");
                }

                var identifier = folderId;
                // For multiPointIdentifier "main" and no path properties, the file is
                // <LocalApplicationData>\callback.ShellBoost.Core.Synchronization\<folder
                // id>\main.db.
                _filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    basePath, identifier, multiPointIdentifier + ".db");
            }
            else
            {
                // An explicit filepath is normalized to an absolute path, so Backup's
                // Path.GetDirectoryName works on a full path.
                _filePath = Path.GetFullPath(_filePath);
            }

            // Backup runs before the database is opened and before restart can delete the file, so
            // the copy captures the previous file as it was on disk.
            if (properties.GetValue("backup", false))
            {
                // backupProperties is forwarded only if it is a string-to-object dictionary; any
                // other value reaches Backup as null.
                properties.TryGetValue("backupProperties", out var backupProperties);
                Backup(backupProperties as IDictionary<string, object?>);

            }

            IOUtilities.FileCreateDirectory(_filePath, true);

            // Defaults: savepoints on, transactions enabled, no restart, busy timeout 5000, open
            // read-write with create.
            _useSavePoints = properties.GetValue("useSavePoints", true);
            _disableTransactions = properties.GetValue("disableTransactions", false);
            var restart = properties.GetValue("restart", false);
            int busyTimeout = properties.GetValue("busyTimeout", 5000);
            var options = properties.GetValue("options", SQLiteOpenOptions.SQLITE_OPEN_READWRITE | SQLiteOpenOptions.SQLITE_OPEN_CREATE);
            // restart deletes the existing file and ORs in SQLITE_OPEN_CREATE. Opening then
            // succeeds even if the caller's options left out the create flag.
            if (restart)
            {
                IOUtilities.FileDelete(_filePath, true, true);
                options |= SQLiteOpenOptions.SQLITE_OPEN_CREATE;
            }

            // The database opens only after the path is final and any backup or deletion is done.
            _db = new SyncDb(_filePath, options, busyTimeout);

            if (properties != null)
            {
                if (properties.TryGetValue("logger", out var logger))
                {
                    if (logger != null)
                    {
                        // An ISQLiteLogger is used directly and an ILogger is wrapped in the
                        // Logger adapter. A missing or null logger leaves SqlNado's default in
                        // place.
                        if (logger is ISQLiteLogger dbLogger)
                        {
                            _db.Logger = dbLogger;
                        }
                        else if (logger is ILogger richLogger)
                        {
                            _db.Logger = new Logger() { _logger = richLogger };
                        }
                        else
                        {
                            // Any other non-null logger value selects console logging and
                            // allocates a console window for it.
                            _db.Logger = new ConsoleLogger();
                            AllocConsole();
                        }
                    }
                }
            }

            // Verbose startup diagnostics about the native library and connection settings,
            // written once through whichever logger was chosen above.
            _db.Log(TraceLevel.Verbose, "NativeDllPath:" + SQLiteDatabase.NativeDllPath);
            _db.Log(TraceLevel.Verbose, "CanBeThreadSafe:" + SQLiteDatabase.CanBeThreadSafe.ToString());
            _db.Log(TraceLevel.Verbose, "DefaultThreadingMode:" + SQLiteDatabase.DefaultThreadingMode.ToString());
            _db.Log(TraceLevel.Verbose, "IsUsingWindowsRuntime:" + SQLiteDatabase.IsUsingWindowsRuntime.ToString());
            _db.Log(TraceLevel.Verbose, "CompileOptions:" + String.Join(", ", _db.CompileOptions));
            _db.Log(TraceLevel.Verbose, "Restarted:" + restart.ToString());
            _db.Log(TraceLevel.Verbose, "FilePath:" + _db.FilePath);
            _db.Log(TraceLevel.Verbose, "DataVersion:" + _db.DataVersion.ToString());
            _db.Log(TraceLevel.Verbose, "BusyTimeout:" + busyTimeout.ToString());
            _db.Log(TraceLevel.Verbose, "ReadUncommited:" + _db.ReadUncommited.ToString());
            _db.Log(TraceLevel.Verbose, "AutomaticIndex:" + _db.AutomaticIndex.ToString());
            _db.Log(TraceLevel.Verbose, "CheckpointFullFSync:" + _db.CheckpointFullFSync.ToString());
            _db.Log(TraceLevel.Verbose, "FullFSync:" + _db.FullFSync.ToString());
            _db.Log(TraceLevel.Verbose, "CacheSize:" + _db.CacheSize.ToString());
            _db.Log(TraceLevel.Verbose, "PageSize:" + _db.PageSize.ToString());
            _db.Log(TraceLevel.Verbose, "MemoryMapSize:" + _db.MemoryMapSize.ToString());
            _db.Log(TraceLevel.Verbose, "SynchronousMode:" + _db.SynchronousMode.ToString());
            _db.Log(TraceLevel.Verbose, "JournalMode:" + _db.JournalMode.ToString());
            _db.Log(TraceLevel.Verbose, "LockingMode:" + _db.LockingMode.ToString());
            _db.Log(TraceLevel.Verbose, "MemoryMapSize:" + _db.MemoryMapSize.ToString());
            _db.Log(TraceLevel.Verbose, "UseSavePoints:" + _useSavePoints.ToString());
            _db.Log(TraceLevel.Verbose, "DisableTransactions:" + _disableTransactions.ToString());

            // Only the shared tables are created here. Entry tables are per endpoint and are
            // created by AddEndPoint.
            _db.SynchronizeSchema(typeof(StateSyncChange));
            _db.SynchronizeSchema(typeof(StateSyncJob));
            _db.SynchronizeSchema(typeof(StateSyncJobChange));
            _db.SynchronizeSchema(typeof(StateSyncDownload));
            // Built once here and reused by every single-row query, instead of creating load
            // options per call.
            _limitOne = _db.CreateLoadOptions();
            _limitOne.Limit = 1;
        }

        public void Dispose()
        {
            // Closes the connection. The provider is not usable afterwards.
            _db.Dispose();
        }

        /// <summary>
        /// Public, so collaborators can raise Event on this provider's behalf. The null-conditional
        /// invoke makes raising with no subscribers a no-op.
        /// </summary>
        public void OnEvent(object? sender, SyncStateProviderEventArgs e)
        {
            Event?.Invoke(sender, e);
        }

        /// <summary>
        /// Empties the database by deleting all tables. It then recreates the entry table of each
        /// currently registered endpoint and the shared tables, and raises a Reset event.
        /// </summary>
        public void Reset()
        {
            // The table list is materialized with ToArray, so the loop works on a fixed list while
            // tables are being deleted.
            var tables = _db.Tables.ToArray();

            foreach (var table in tables)
            {
                // sqlite_sequence is SQLite's internal AUTOINCREMENT counter table and cannot be
                // dropped, so it is skipped.
                if (String.Equals(table.Name, "sqlite_sequence", StringComparison.OrdinalIgnoreCase)) continue;
                table.Delete(true);
            }

            // Only endpoints still in _endPoints get their entry tables back. Tables of endpoints
            // removed earlier stay gone.
            foreach (var endpoint in _endPoints)
            {
                var options = GetSaveOptions(endpoint.Key);
                _db.SynchronizeSchema(typeof(StateSyncEntry), options);
                _db.SynchronizeIndices(typeof(StateSyncEntry), options);
            }

            // Shared tables are recreated last, leaving the same empty schema the constructor
            // produced.
            _db.SynchronizeSchema(typeof(StateSyncChange));
            _db.SynchronizeSchema(typeof(StateSyncJob));
            _db.SynchronizeSchema(typeof(StateSyncJobChange));
            _db.SynchronizeSchema(typeof(StateSyncDownload));

            OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.Reset, null, null));
        }

        /// <summary>
        /// Runs a named maintenance or data command taken from the dictionary's "command" key. It
        /// raises an Execute event with the result and the original properties, then returns that
        /// result.
        /// </summary>
        public object? ExecuteCommand(IDictionary<string, object?> properties)
        {
            object? result;
            // ToUpperInvariant makes command names case-insensitive. A missing or blank command
            // falls to the default branch.
            var command = properties.GetNullifiedValue("command")?.ToUpperInvariant();
            switch (command)
            {
                case "VACUUM":
                    if (_db == null) return null;
                    _db.Vacuum();
                    OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.Execute, true, properties));
                    return true;

                case "SHRINKMEMORY":
                    if (_db == null) return null;
                    _db.ShrinkMemory();
                    OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.Execute, true, properties));
                    return true;

                case "CACHEFLUSH":
                    if (_db == null) return null;
                    _db.CacheFlush();
                    OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.Execute, true, properties));
                    return true;

                case "FILEPATH":
                    if (_db == null) return null;
                    OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.Execute, _db.FilePath, properties));
                    return _db.FilePath;

                case "CHECKINTEGRITY":
                    {
                        if (_db == null) return null;
                        // maximumErrors defaults to Int32.MaxValue, so the number of reported
                        // integrity errors is effectively uncapped.
                        var maximumErrors = properties.GetValue("maximumErrors", Int32.MaxValue);
                        result = _db.CheckIntegrity(maximumErrors);
                        OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.Execute, result, properties));
                        return result;
                    }

                case "SAVE":
                    {
                        if (_db == null) return null;
                        var objArg = properties.GetValue<object>("object");
                        if (objArg == null) throw new ArgumentException("Command '" + command + " requires a 'object' argument.");
                        // Any IEnumerable argument is saved as a collection of objects; anything
                        // else is saved as one object.
                        var coll = objArg as IEnumerable;
                        if (coll != null)
                        {
                            result = _db.Save(coll);
                        }
                        else
                        {
                            result = _db.Save(objArg);
                        }

                        OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.Execute, result, properties));
                        return result;
                    }

                case "LOADALL":
                    {
                        if (_db == null) return null;
                        var typeArg = properties.GetValue<Type>("type");   
                        if (typeArg == null) throw new ArgumentException("Command '" + command + " requires a 'type' argument.");
                        result = _db.LoadAll(typeArg);
                        OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.Execute, result, properties));
                        return result;
                    }

                case "DELETEALL":
                    {
                        if (_db == null) return null;
                        var tableName = properties.GetNullifiedValue("tableName");
                        if (tableName == null) throw new ArgumentException("Command '" + command + " requires a 'tableName' argument.");
                        result = _db.DeleteAll(tableName);
                        OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.Execute, result, properties));
                        return result;
                    }

                case "DELETE":
                    {
                        if (_db == null) return null;
                        var objArg = properties.GetValue<object>("object");
                        if (objArg == null) throw new ArgumentException("Command '" + command + " requires a 'object' argument.");
                        result = _db.Delete(objArg);
                        OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.Execute, result, properties));
                        return result;
                    }

                case "EXECUTENONQUERY":
                case "EXECUTESCALAR":
                case "LOAD":
                case "LOADOBJECTS":
                case "LOADROWS":
                    {
                        if (_db == null) return null;
                        // These five commands share the required 'sql' argument and the optional
                        // 'args' array, then dispatch on the command a second time.
                        var sqlArg = properties.GetNullifiedValue("sql");
                        if (sqlArg == null) throw new ArgumentException("Command '" + command + " requires a 'sql' argument.");
                        var argsArg = properties.GetValue<object?[]>("args");
                        switch (command)
                        {
                            case "EXECUTENONQUERY":
                                result = _db.ExecuteNonQuery(sqlArg, argsArg);
                                break;
                            case "EXECUTESCALAR":
                                result = _db.ExecuteScalar(sqlArg, argsArg);
                                break;
                            case "LOAD":
                                // LOAD also needs a 'type' to map the returned rows into.
                                var typeArg = properties.GetValue<Type>("type");
                                if (typeArg == null) throw new ArgumentException("Command '" + command + " requires a 'type' argument.");
                                result = _db.Load(typeArg, sqlArg, argsArg);
                                break;
                            case "LOADOBJECTS":
                                result = _db.LoadObjects(sqlArg, argsArg);
                                break;
                            case "LOADROWS":
                                result = _db.LoadRows(sqlArg, argsArg);
                                break;
                            default:
                                throw new NotSupportedException();
                        }

                        OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.Execute, result, properties));
                        return result;
                    }

                // Unknown commands are reported through Event, with the exception as the result,
                // before it is thrown, so listeners see rejected requests too.
                default:
                    var ex = new NotSupportedException();
                    OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.Execute, ex, properties));
                    throw ex;
            }
        }

        /// <summary>
        /// Copies the database file to a backup location and raises a Backup event with the backup
        /// path. The path is null when nothing was copied.
        /// </summary>
        public void Backup(IDictionary<string, object?>? properties)
        {
            // With no database file there is nothing to copy, but the Backup event still fires
            // with a null path.
            if (!IOUtilities.FileExists(_filePath))
            {
                OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.Backup, null, properties));
                return;
            }

            // An explicit backup filepath skips the automatic naming and pruning, so maxBackups
            // has no effect on it.
            var backupFilePath = properties.GetNullifiedValue("filepath");

            if (backupFilePath == null)
            {
                // Backups default to the database's own folder.
                var backupBasePath = properties.GetNullifiedValue("basePath")
                    ?? Path.GetDirectoryName(_filePath);

                // The name is the database name plus year, month, day and Environment.TickCount,
                // for example main_YYYY_MM_DD_<ticks>.bak. The tick count keeps several backups
                // taken on one day apart.
                var filename = Path.GetFileNameWithoutExtension(_filePath) + String.Format("_{0:yyyy}_{0:MM}_{0:dd}_{1}", DateTime.Now, Environment.TickCount) + ".bak";
                backupFilePath = Path.Combine(backupBasePath, filename);

                // maxBackups defaults to 30. A value of 0 disables backups entirely, a negative
                // value or Int32.MaxValue keeps every file, and any other positive value enables
                // pruning.
                var maxBackups = properties.GetValue("maxBackups", 30);
                if (maxBackups == 0)
                {
                    OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.Backup, null, properties));
                    return;
                }
                else if (maxBackups > 0 && maxBackups != Int32.MaxValue)
                {
                    var maxRetentionDuration = properties.GetValue("maxRetentionDuration", TimeSpan.FromDays(30));

                    var backupDir = backupBasePath;
                    // Counts every *.bak file in the folder, including backups of other databases
                    // stored there.
                    var files = Directory.Exists(backupDir) ? Directory.GetFiles(backupDir, "*.bak") : new string[0];
                    // Pruning starts only when the folder holds more than maxBackups files, and
                    // then deletes only files older than maxRetentionDuration (default 30 days) by
                    // last write time. Example: 35 files, maxBackups 30, 3 of them older than 30
                    // days: 3 are deleted and 32 remain before the new copy is added.
                    if(files.Length > maxBackups)
                    {
                        foreach (var file in files)
                        {
                            var age = DateTime.Now - File.GetLastWriteTime(file);
                            if (age > maxRetentionDuration)
                            {
                                IOUtilities.FileDelete(file, true, true);
                            }
                        }
                    }
                }
            }

            // Prepares the backup's folder before copying, since a custom basePath may not exist
            // yet.
            IOUtilities.FileCreateDirectory(backupFilePath, true);

            // Overwrites any file already at backupFilePath. The copy runs through
            // WrapSharingViolations because Backup can also be called while the database is open.
            IOUtilities.WrapSharingViolations(() =>
            {
                IOUtilities.FileOverwrite(_filePath, backupFilePath, true, true);
            }, null);

            OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.Backup, backupFilePath, properties));
        }

        /// <summary>
        /// Starts a unit of work that must be finished by CommitTransaction or RollbackTransaction
        /// with the same name.
        /// </summary>
        public void BeginTransaction(string name)
        {
            if (_disableTransactions) return;
            if (!_useSavePoints)
            {
                // Without savepoints a deferred BEGIN is issued and the name only appears in the
                // event, so these transactions cannot nest.
                _db.BeginTransaction(SQLiteTransactionType.Deferred);
                OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.BeginTransaction, null,
                    new Dictionary<string, object?>() { { "name", name } }));
            }
            else
            {
                // Savepoints require a non-blank name. Single quotes are doubled to keep it a
                // valid SQL string literal: name a'b becomes SAVEPOINT 'a''b'.
                if (String.IsNullOrWhiteSpace(name)) throw new ArgumentException("Cannot use 'SAVEPOINT' without a name.", nameof(name));
                _db.ExecuteNonQuery("SAVEPOINT '" + name.Replace("'", "''") + "'", e => SQLiteOnErrorAction.Unhandled);
                OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.BeginTransaction, null,
                    new Dictionary<string, object?>() { { "name", name } }));
            }
        }

        /// <summary>
        /// Ends the unit of work opened by BeginTransaction under the same name and mode.
        /// </summary>
        public void CommitTransaction(string name)
        {
            if (_disableTransactions) return;
            if (!_useSavePoints)
            {
                _db.Commit();
                OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.CommitTransaction, null,
                    new Dictionary<string, object?>() { { "name", name } }));
            }
            else
            {
                if (String.IsNullOrWhiteSpace(name)) throw new ArgumentException("Cannot use 'RELEASE SAVEPOINT' without a name.", nameof(name));
                // In SQLite, RELEASE commits only when it releases the outermost savepoint; an
                // inner release folds its work into the enclosing one.
                _db.ExecuteNonQuery("RELEASE SAVEPOINT '" + name.Replace("'", "''") + "'", e => SQLiteOnErrorAction.Unhandled);
                OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.CommitTransaction, null,
                    new Dictionary<string, object?>() { { "name", name } }));
            }
        }

        /// <summary>
        /// Undoes the unit of work opened by BeginTransaction under the same name and mode.
        /// </summary>
        public void RollbackTransaction(string name)
        {
            if (_disableTransactions) return;
            if (!_useSavePoints)
            {
                _db.Rollback();
                OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.RollbackTransaction, null,
                    new Dictionary<string, object?>() { { "name", name } }));
            }
            else
            {
                if (String.IsNullOrWhiteSpace(name)) throw new ArgumentException("Cannot use 'ROLLBACK TO SAVEPOINT' without a name.", nameof(name));
                // ROLLBACK TO undoes the work but leaves the savepoint on the stack. The following
                // RELEASE removes it, so the caller's nesting stays balanced.
                _db.ExecuteNonQuery("ROLLBACK TO SAVEPOINT '" + name.Replace("'", "''") + "'", e => SQLiteOnErrorAction.Unhandled);
                _db.ExecuteNonQuery("RELEASE SAVEPOINT '" + name.Replace("'", "''") + "'", e => SQLiteOnErrorAction.Unhandled);
                OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.RollbackTransaction, null,
                    new Dictionary<string, object?>() { { "name", name } }));
            }
        }

        /// <summary>
        /// Table name for an endpoint's type: identifier ep1 with StateSyncEntry gives
        /// ep1_StateSyncEntry. It has the same identifier-plus-underscore form that
        /// IdentifierBuilder uses when creating the table.
        /// </summary>
        static string GetTableName<T>(EndPointSynchronizer synchronizer)
            => synchronizer.Identifier + "_" + typeof(T).Name;
        /// <summary>
        /// Escaped form for splicing into SQL text, because a table name cannot be bound as a query
        /// parameter.
        /// </summary>
        static string GetEscapedTableName<T>(EndPointSynchronizer synchronizer) 
            => SQLiteStatement.EscapeName(GetTableName<T>(synchronizer));

        /// <summary>
        /// Creates or updates the endpoint's prefixed entry table and its unique ParentId/Name
        /// index, then records the identifier for Reset. Calling it again for the same identifier
        /// only resynchronizes the schema. The options argument is passed on only in the event.
        /// </summary>
        public void AddEndPoint(EndPointSynchronizer synchronizer, EndPointSynchronizerOptions? options = null)
        {
            if(synchronizer == null) throw new ArgumentNullException(nameof(synchronizer));

            var saveOptions = GetSaveOptions(synchronizer.Identifier);
            _db.SynchronizeSchema(typeof(StateSyncEntry), saveOptions);
            _db.SynchronizeIndices(typeof(StateSyncEntry), saveOptions);

            _endPoints[synchronizer.Identifier] = null;

            OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.AddEndPoint, null,
                new Dictionary<string, object?>() { { "synchronizer", synchronizer }, { "options", options } }));
        }

        /// <summary>
        /// Unregisters the identifier. The entry table is dropped only when options.ClearState is
        /// true; otherwise its rows remain for a later AddEndPoint with the same identifier.
        /// </summary>
        public void RemoveEndPoint(EndPointSynchronizer synchronizer, EndPointSynchronizerOptions? options = null)
        {
            if (synchronizer == null) throw new ArgumentNullException(nameof(synchronizer));

            _endPoints.TryRemove(synchronizer.Identifier, out _);

            if (options?.ClearState == true)
            {
                _db.DeleteTable(GetTableName<StateSyncEntry>(synchronizer), false);
            }

            OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.RemoveEndPoint, null,
                new Dictionary<string, object?>() { { "synchronizer", synchronizer }, { "options", options } }));
        }

        public IEnumerable<StateSyncEntry> EnumerateEntries(EndPointSynchronizer synchronizer, string? parentEntryId,
            SyncEnumerateEntriesOptions? options)
        {
            // As an iterator method, this null check and everything after it run only when
            // enumeration starts, not when the method is called.
            if (synchronizer == null) throw new ArgumentNullException(nameof(synchronizer));

            options = options ?? new SyncEnumerateEntriesOptions();

            // A null parent means every entry of the endpoint, whatever its depth, in query order.
            if (parentEntryId == null)
            {
                foreach (var child in _db.Load<StateSyncEntry>("SELECT * FROM " + GetEscapedTableName<StateSyncEntry>(synchronizer)))
                {
                    if (options.CancellationToken.IsCancellationRequested) break;

                    yield return child;
                }

                yield break;
            }

            // Any level other than AllChildren returns direct children only.
            var all = options?.Level == EnumerationLevel.AllChildren;

            if (all == false)
            {
                foreach (var child in _db.Load<StateSyncEntry>("SELECT * FROM " + GetEscapedTableName<StateSyncEntry>(synchronizer) + " WHERE ParentId=?", parentEntryId))
                {
                    if (options.CancellationToken.IsCancellationRequested) break;

                    yield return child;
                }

                yield break;
            }

            // AllChildren walks the subtree depth-first through EnumerateChildren. Cancellation
            // ends the sequence quietly instead of throwing.
            foreach (var child in EnumerateChildren(GetEscapedTableName<StateSyncEntry>(synchronizer), parentEntryId, options.CancellationToken))
            {
                if (options.CancellationToken.IsCancellationRequested) break;

                yield return child;
            }
        }

        /// <summary>
        /// Pre-order recursion that yields each entry before its descendants, issuing one child
        /// query per entry. For parent P with children A and B and grandchild A1 under A, the order
        /// is A, A1, B, with siblings in query order.
        /// </summary>
        IEnumerable<StateSyncEntry> EnumerateChildren(string tableName, string parentEntryId, CancellationToken cancellationToken)
        {
            foreach (var entry in _db.Load<StateSyncEntry>("SELECT * FROM " + tableName + " WHERE ParentId=?", parentEntryId))
            {
                if (cancellationToken.IsCancellationRequested) break;
                yield return entry;

                foreach (var child in EnumerateChildren(tableName, entry.Id, cancellationToken))
                {
                    if (cancellationToken.IsCancellationRequested) break;
                    yield return child;
                }
            }
        }

        /// <summary>
        /// Idle means both the job table and the change table have no rows; LIMIT 1 stops at the
        /// first row found. Status is not checked, so a change in any status counts as pending
        /// work.
        /// </summary>
        public bool IsIdle()
        {
            if (_db.ExecuteScalar<int>("SELECT 1 FROM StateSyncJob LIMIT 1") == 1) return false;
            if (_db.ExecuteScalar<int>("SELECT 1 FROM StateSyncChange LIMIT 1") == 1) return false;

            return true;
        }

        /// <summary>
        /// A null synchronizer falls back to all jobs. Both queries return the oldest
        /// FirstEventTime first.
        /// </summary>
        public IEnumerable<StateSyncJob> EnumerateJobsByEndPoint(EndPointSynchronizer? synchronizer)
        {
            if (synchronizer == null) return EnumerateJobs();
            return _db.Load<StateSyncJob>("SELECT * FROM StateSyncJob WHERE EventEndPointIdentifier=? ORDER BY FirstEventTime", synchronizer.Identifier);
        }

        public IEnumerable<StateSyncJob> EnumerateJobs()
            => _db.Load<StateSyncJob>("SELECT * FROM StateSyncJob ORDER BY FirstEventTime");

        /// <summary>
        /// Returns only changes with status New, oldest EventTime first. The enum's integer value
        /// is written directly into the SQL text.
        /// </summary>
        public IEnumerable<StateSyncChange> EnumerateChanges()
            => _db.Load<StateSyncChange>("SELECT * FROM StateSyncChange WHERE Status=" + ((int)ChangeStatus.New).ToString() + " ORDER BY EventTime");

        /// <summary>
        /// Guid.Empty works as a wildcard and returns every job-change link.
        /// </summary>
        public IEnumerable<StateSyncJobChange> EnumerateJobChanges(Guid jobId)
        {
            if (jobId == Guid.Empty) return _db.Load<StateSyncJobChange>("SELECT * FROM StateSyncJobChange");
            return _db.Load<StateSyncJobChange>("SELECT * FROM StateSyncJobChange WHERE JobId=?", jobId);
        }

        /// <summary>
        /// With no synchronizer, a blank filePath returns the New changes and a non-blank one
        /// returns changes for that path in any status. With a synchronizer, both the endpoint
        /// identifier and the path must match.
        /// </summary>
        public IEnumerable<StateSyncChange> EnumerateChanges(EndPointSynchronizer? synchronizer, string? filePath)
        {
            if (synchronizer == null)
            {
                if (String.IsNullOrWhiteSpace(filePath)) return EnumerateChanges();
                return _db.Load<StateSyncChange>("SELECT * FROM StateSyncChange WHERE FilePath=?", filePath);
            }
            return _db.Load<StateSyncChange>("SELECT * FROM StateSyncChange WHERE EventEndPointIdentifier=? AND FilePath=?",
                synchronizer.Identifier, filePath);
        }

        /// <summary>
        /// changeId 0 and a null status are wildcards, giving four filters. For example, changeId 0
        /// with a status returns all downloads in that status.
        /// </summary>
        public IEnumerable<StateSyncDownload> EnumerateDownloads(long changeId, DownloadStatus? status)
        {
            if (status == null)
            {
                if (changeId == 0) return _db.Load<StateSyncDownload>("SELECT * FROM StateSyncDownload");
                return _db.Load<StateSyncDownload>("SELECT * FROM StateSyncDownload WHERE ChangeId=?",
                    changeId);
            }

            if (changeId == 0) return _db.Load<StateSyncDownload>("SELECT * FROM StateSyncDownload WHERE Status=?",
                    status);
            return _db.Load<StateSyncDownload>("SELECT * FROM StateSyncDownload WHERE ChangeId=? AND Status=?",
                changeId, status);
        }

        /// <summary>
        /// changeId 0 means all changes, optionally narrowed by status. A nonzero id deletes that
        /// change and its job links.
        /// </summary>
        public void DeleteChanges(long changeId, ChangeStatus? status)
        {
            if (changeId == 0)
            {
                if (status != null)
                {
                    // A fresh GUID in "N" format is a non-blank, quote-free savepoint name, so the
                    // savepoint form accepts it and can nest inside a caller's savepoint.
                    var saveId = Guid.NewGuid().ToString("N");
                    BeginTransaction(saveId);

                    try
                    {
                        // Ids are collected first, so the job-change links of exactly these
                        // changes are removed before the changes themselves.
                        var ids = _db.LoadObjects("SELECT Id FROM StateSyncChange WHERE Status=?", status)
                            .Select(o => ConvertUtilities.ChangeType<long>(o[0])).ToArray();

                        foreach(var id in ids)
                        {
                            _db.ExecuteNonQuery("DELETE FROM StateSyncJobChange WHERE ChangeId=?", id);
                        }

                        _db.ExecuteNonQuery("DELETE FROM StateSyncChange WHERE Status=?", status);

                        CommitTransaction(saveId);
                    }
                    catch
                    {
                        // Any failure undoes the partial deletes and rethrows. The event below is
                        // raised only after a successful commit.
                        RollbackTransaction(saveId);
                        throw;
                    }

                    OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.DeleteChanges, null,
                        new Dictionary<string, object?>() { { "changeId", changeId }, { "status", status } }));
                }
                else
                {
                    // With no status, every change and every job-change link is removed, outside
                    // any transaction.
                    _db.ExecuteNonQuery("DELETE FROM StateSyncChange");
                    _db.ExecuteNonQuery("DELETE FROM StateSyncJobChange");
                    OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.DeleteChanges, null,
                        new Dictionary<string, object?>() { { "changeId", changeId }, { "status", status } }));
                }
                
                return;
            }

            _db.ExecuteNonQuery("DELETE FROM StateSyncChange WHERE Id=?", changeId);
            _db.ExecuteNonQuery("DELETE FROM StateSyncJobChange WHERE ChangeId=?", changeId);
            OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.DeleteChanges, null,
                new Dictionary<string, object?>() { { "changeId", changeId }, { "status", status } }));
        }

        /// <summary>
        /// changeId 0 deletes all downloads; otherwise only the downloads of that change are
        /// deleted.
        /// </summary>
        public void DeleteDownloads(long changeId)
        {
            if (changeId == 0)
            {
                _db.ExecuteNonQuery("DELETE FROM StateSyncDownload");
                OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.DeleteDownloads, null,
                    new Dictionary<string, object?>() { { "changeId", changeId } }));
                return;
            }

            _db.ExecuteNonQuery("DELETE FROM StateSyncDownload WHERE ChangeId=?", changeId);
            OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.DeleteDownloads, null,
                new Dictionary<string, object?>() { { "changeId", changeId } }));
        }

        /// <summary>
        /// A null entryId empties the endpoint's entry table. Otherwise the entry and its whole
        /// subtree are removed.
        /// </summary>
        public void DeleteEntries(EndPointSynchronizer synchronizer, string? entryId)
        {
            if (synchronizer == null) throw new ArgumentNullException(nameof(synchronizer));

            if (entryId == null)
            {
                _db.ExecuteNonQuery("DELETE FROM " + GetEscapedTableName<StateSyncEntry>(synchronizer));
                OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.DeleteEntries, null,
                    new Dictionary<string, object?>() { { "synchronizer", synchronizer }, { "entryId", entryId } }));
            }
            else
            {
                // The root has no row to remove and is left alone. This path returns without
                // raising the event.
                if (synchronizer.FileSystem.RootId == entryId) return;
                DeleteEntry(GetEscapedTableName<StateSyncEntry>(synchronizer), entryId);
                OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.DeleteEntries, null,
                    new Dictionary<string, object?>() { { "synchronizer", synchronizer }, { "entryId", entryId } }));
            }
        }

        /// <summary>
        /// Deletes the row, then loads its children by ParentId and recurses into each. Deleting
        /// the parent first still works, because children are found by their ParentId value.
        /// Example: A with children B and C, and grandchild D under B, issues deletes for A, B, D,
        /// C. No transaction is opened here.
        /// </summary>
        void DeleteEntry(string tableName, string id)
        {
            _db.ExecuteNonQuery("DELETE FROM " + tableName + " WHERE Id=?", id);

            var ids = _db.LoadObjects("SELECT Id FROM " + tableName + " WHERE ParentId=?", id)
                .Select(o => o[0].ToString()).ToArray();

            foreach(var childId in ids)
            {
                DeleteEntry(tableName, childId);
            }
        }

        /// <summary>
        /// Guid.Empty deletes all jobs and all job-change links; otherwise one job and its links
        /// are deleted.
        /// </summary>
        public void DeleteJobs(Guid jobId)
        {
            if (jobId == Guid.Empty)
            {
                _db.ExecuteNonQuery("DELETE FROM StateSyncJob");
                _db.ExecuteNonQuery("DELETE FROM StateSyncJobChange");
                OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.DeleteJobs, null,
                    new Dictionary<string, object?>() { { "jobId", jobId } }));
                return;
            }

            _db.ExecuteNonQuery("DELETE FROM StateSyncJob WHERE Id=?", jobId);
            _db.ExecuteNonQuery("DELETE FROM StateSyncJobChange WHERE JobId=?", jobId);
            OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.DeleteJobs, null,
                new Dictionary<string, object?>() { { "jobId", jobId } }));
        }

        /// <summary>
        /// Guid.Empty and 0 are wildcards. Both wildcards clear the table, a single wildcard
        /// filters by the other key, and no wildcard filters by both keys.
        /// </summary>
        public void DeleteJobChanges(Guid jobId, long changeId)
        {
            if (jobId == Guid.Empty)
            {
                if(changeId == 0)
                {
                    _db.ExecuteNonQuery("DELETE FROM StateSyncJobChange");
                    OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.DeleteJobChanges, null,
                        new Dictionary<string, object?>() { { "jobId", jobId }, { "changeId", changeId } }));
                    return;
                }

                _db.ExecuteNonQuery("DELETE FROM StateSyncJobChange WHERE ChangeId=?", changeId);
                OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.DeleteJobChanges, null,
                    new Dictionary<string, object?>() { { "jobId", jobId }, { "changeId", changeId } }));
                return;
            }

            if (changeId == 0)
            {
                _db.ExecuteNonQuery("DELETE FROM StateSyncJobChange WHERE JobId=?", jobId);
                OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.DeleteJobChanges, null,
                    new Dictionary<string, object?>() { { "jobId", jobId }, { "changeId", changeId } }));
                return;
            }

            _db.ExecuteNonQuery("DELETE FROM StateSyncJobChange WHERE JobId=? AND ChangeId=?", jobId, changeId);
            OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.DeleteJobChanges, null,
                new Dictionary<string, object?>() { { "jobId", jobId }, { "changeId", changeId } }));
        }

        /// <summary>
        /// Returns null when no change has that id.
        /// </summary>
        public StateSyncChange? GetChange(long changeId)
            => _db.Load<StateSyncChange>("SELECT * FROM StateSyncChange WHERE Id=?", _limitOne, changeId).FirstOrDefault();

        /// <summary>
        /// Resolves a relative path one segment at a time, starting at the root, with each segment
        /// looked up among the previous entry's children. Example: docs\a.txt finds docs under
        /// RootId, then a.txt under docs. Any missing segment returns null, and only
        /// Path.DirectorySeparatorChar splits segments.
        /// </summary>
        public StateSyncEntry? GetEntryByFilePath(EndPointSynchronizer? synchronizer, string? filePath)
        {
            if (synchronizer == null) throw new ArgumentNullException(nameof(synchronizer));
            if (filePath == null) throw new ArgumentNullException(nameof(filePath));
            if (filePath.Length == 0) throw new ArgumentException(null, nameof(filePath));

            var parts = filePath.Split(new char[] { Path.DirectorySeparatorChar });

            var parentEntryId = synchronizer.FileSystem.RootId;
            var index = 0;
            StateSyncEntry? entry = null;

            while (index < parts.Length)
            {
                // Each segment is a file name, so it is unescaped to an entry name before the
                // lookup.
                entry = GetEntryByFileName(synchronizer, parentEntryId, parts[index]);
                if (entry == null) return null;
                parentEntryId = entry.Id;
                index++;
            }

            return entry;
        }

        public StateSyncEntry? GetEntryByFileName(EndPointSynchronizer synchronizer, string parentEntryId, string fileName)
            => GetEntryByName(synchronizer, parentEntryId, MultiPointSynchronizer.UnescapeFileNameToName(fileName, true));

        /// <summary>
        /// The unique ParentId/Name index on entry tables allows at most one match, and _limitOne
        /// also caps the read at one row.
        /// </summary>
        public StateSyncEntry? GetEntryByName(EndPointSynchronizer? synchronizer, string parentEntryId, string name)
        {
            if (synchronizer == null) throw new ArgumentNullException(nameof(synchronizer));
            if (parentEntryId == null) throw new ArgumentNullException(nameof(parentEntryId));
            if (name == null) throw new ArgumentNullException(nameof(name));

            return _db.Load<StateSyncEntry>("SELECT * FROM " + GetEscapedTableName<StateSyncEntry>(synchronizer) +
                " WHERE ParentId=? AND Name=?", _limitOne, parentEntryId, name).FirstOrDefault();
        }

        public StateSyncEntry? GetEntry(EndPointSynchronizer synchronizer, string entryId)
        {
            if (synchronizer == null) throw new ArgumentNullException(nameof(synchronizer));
            if (entryId == null) throw new ArgumentNullException(nameof(entryId));
            // The root id is rejected because the root is not stored as a row. Callers that walk
            // up the tree, such as GetEntryFilePath, stop at the root before calling this.
            if (synchronizer.FileSystem.RootId == entryId) throw new ArgumentException(null, nameof(entryId));

            return _db.Load<StateSyncEntry>("SELECT * FROM " + GetEscapedTableName<StateSyncEntry>(synchronizer) + " WHERE Id=?",
                _limitOne, entryId).FirstOrDefault();
        }

        /// <summary>
        /// Builds the relative path by following ParentId links up to the root and prepending each
        /// FileName. Example: x.txt under docs under the root gives Path.Combine("x.txt", "") =
        /// x.txt, then Path.Combine("docs", "x.txt") = docs\x.txt. The root id itself yields an
        /// empty string, and a missing ancestor yields null.
        /// </summary>
        public string? GetEntryFilePath(EndPointSynchronizer synchronizer, string entryId)
        {
            if (synchronizer == null) throw new ArgumentNullException(nameof(synchronizer));
            if (entryId == null) throw new ArgumentNullException(nameof(entryId));

            var result = String.Empty;

            var currentId = entryId;
            while (true)
            {
                if (synchronizer.FileSystem.RootId == currentId)
                {
                    break;
                }

                var entry = GetEntry(synchronizer, currentId);
                if (entry == null) return null;

                result = Path.Combine(entry.FileName, result);

                currentId = entry.ParentId;
            }

            return result;
        }

        public void SaveEntry(EndPointSynchronizer synchronizer, StateSyncEntry entry)
        {
            if (synchronizer == null) throw new ArgumentNullException(nameof(synchronizer));
            if (entry == null) throw new ArgumentNullException(nameof(entry));
            // Invalid entries and temporary files are rejected before anything is written.
            if (!synchronizer.MultiPointSynchronizer.IsValidEntry(entry))
                throw new ArgumentException("Entry '" + entry.Trace() + "' is not valid.", nameof(entry));
            if (synchronizer.MultiPointSynchronizer.ContentMover.IsTemporaryFile(entry.FileName))
                throw new ArgumentException("Entry '" + entry.Trace() + "' is a temporary file and cannot be persisted.", nameof(entry));

            // The save options carry the endpoint identifier, so the entry lands in that
            // endpoint's prefixed table.
            var options = GetSaveOptions(synchronizer.Identifier);

            try
            {
                _db.Save(entry, options);
            }
            catch(SQLiteException ex)
            {
                // A constraint failure, such as a second sibling with the same ParentId and Name
                // hitting the unique index, is rethrown as ConstraintException with the entry's
                // trace. Other SQLite errors propagate unchanged.
                if(ex.Code == SQLiteErrorCode.SQLITE_CONSTRAINT)
                    throw new ConstraintException("Error saving entry " + entry.Trace(true) + ".", ex);
                else
                    throw;
            }

            OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.SaveEntry, null,
                new Dictionary<string, object?>() { { "synchronizer", synchronizer }, { "entry", entry } }));
        }

        public void SaveJob(StateSyncJob job)
        {
            if (job == null) throw new ArgumentNullException(nameof(job));
            // A job must name the endpoint that raised it; that identifier is what
            // EnumerateJobsByEndPoint filters on.
            if (job.EventEndPointIdentifier == null) throw new ArgumentException("Job '" + job.Trace() + "' is not valid.", nameof(job));

            // Shared tables use options without an identifier, so their names carry no prefix.
            var options = GetSaveOptions(null);
            _db.Save(job, options);

            OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.SaveJob, null,
                new Dictionary<string, object?>() { { "job", job } }));
        }

        public void SaveDownload(StateSyncDownload download)
        {
            if (download == null) throw new ArgumentNullException(nameof(download));
            if (download.FilePath == null) throw new ArgumentException("Download '" + download.ToString() + "' is not valid.", nameof(download));

            var options = GetSaveOptions(null);
            _db.Save(download, options);

            OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.SaveDownload, null,
                new Dictionary<string, object?>() { { "download", download } }));
        }

        public void SaveChange(StateSyncChange change)
        {
            if (change == null) throw new ArgumentNullException(nameof(change));
            // The endpoint, entry, parent and file path are all required, because the change
            // queries filter on the endpoint and path.
            if (change.EventEndPointIdentifier == null || change.EntryId == null || change.ParentEntryId == null ||
                change.FilePath == null) throw new ArgumentException("Change '" + change.ToString() + "' is not valid.", nameof(change));

            var options = GetSaveOptions(null);
            _db.Save(change, options);

            OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.SaveChange, null,
                new Dictionary<string, object?>() { { "change", change } }));
        }

        public void SaveJobChange(StateSyncJobChange change)
        {
            if (change == null) throw new ArgumentNullException(nameof(change));

            var options = GetSaveOptions(null);
            _db.Save(change, options);

            OnEvent(this, new SyncStateProviderEventArgs(SyncStateProviderEventType.SaveJobChange, null,
                new Dictionary<string, object?>() { { "change", change } }));
        }

        /// <summary>
        /// Creates fresh save options on every call, attaching SyncBuildOptions. When an identifier
        /// is given, it selects the endpoint's entry table and becomes the options' cache key.
        /// </summary>
        SQLiteSaveOptions GetSaveOptions(string? synchronizerIdentifier)
        {
            var options = _db.CreateSaveOptions();
            var optns = new SyncBuildOptions(_db);

            if (synchronizerIdentifier != null)
            {
                optns.Identifier = synchronizerIdentifier;
            }

            options.BuildTableOptions = optns;

            return options;
        }

        /// <summary>
        /// Only IReadOnlyDictionary&lt;string, object&gt; is served, as a new Properties snapshot
        /// on each call; any other type yields null.
        /// </summary>
        object? IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IReadOnlyDictionary<string, object>)) return new Properties(this);
            return null;
        }

        /// <summary>
        /// Adapter that forwards SqlNado log calls to the supplied ILogger unchanged.
        /// </summary>
        class Logger : ISQLiteLogger
        {
            public ILogger _logger;

            public void Log(TraceLevel level, object? value, string? methodName) => _logger.Log(level, value, methodName);
        }

        /// <summary>
        /// Read-only snapshot of connection settings taken at construction, so later changes to the
        /// database are not reflected. Keys are case-sensitive, and the indexer throws for unknown
        /// keys.
        /// </summary>
        class Properties : IReadOnlyDictionary<string, object?>
        {
            readonly Dictionary<string, object?> _dic = new Dictionary<string, object?>();

            public Properties(SQLiteStateProvider provider)
            {
                _dic["NativeDllPath"] = SQLiteDatabase.NativeDllPath;
                _dic["IsUsingWindowsRuntime"] = SQLiteDatabase.IsUsingWindowsRuntime;
                _dic["CompileOptions"] = String.Join(", ", provider._db.CompileOptions);
                _dic["FilePath"] = provider._db.FilePath;
                _dic["DataVersion"] = provider._db.DataVersion;
                _dic["BusyTimeout"] = provider._db.BusyTimeout;
                _dic["ReadUncommited"] = provider._db.ReadUncommited;
                _dic["AutomaticIndex"] = provider._db.AutomaticIndex;
                _dic["CheckpointFullFSync"] = provider._db.CheckpointFullFSync;
                _dic["FullFSync"] = provider._db.FullFSync;
                _dic["CacheSize"] = provider._db.CacheSize;
                _dic["PageSize"] = provider._db.PageSize;
                _dic["MemoryMapSize"] = provider._db.MemoryMapSize;
                _dic["SynchronousMode"] = provider._db.SynchronousMode;
                _dic["JournalMode"] = provider._db.JournalMode;
                _dic["LockingMode"] = provider._db.LockingMode;
                _dic["MemoryMapSize"] = provider._db.MemoryMapSize;
                _dic["DisableTransactions"] = provider._disableTransactions;
                _dic["UseSavePoints"] = provider._useSavePoints;
            }

            public object? this[string key] => _dic[key];

            public IEnumerable<string> Keys => _dic.Keys;

            public IEnumerable<object?> Values => _dic.Values;

            public int Count => _dic.Count;

            public bool ContainsKey(string key) => _dic.ContainsKey(key);

            public IEnumerator<KeyValuePair<string, object?>> GetEnumerator() => _dic.GetEnumerator();

            public bool TryGetValue(string key, out object? value) => _dic.TryGetValue(key, out value);

            IEnumerator IEnumerable.GetEnumerator() => _dic.GetEnumerator();
        }

        /// <summary>
        /// SQLiteDatabase subclass that sets the busy timeout right after opening and routes the
        /// state types to the custom table builders.
        /// </summary>
        class SyncDb : SQLiteDatabase
        {
            public SyncDb(string filePath, SQLiteOpenOptions options, int busyTimeout) : base(filePath, options)
            {
                BusyTimeout = busyTimeout;
            }

            /// <summary>
            /// Saves obj into the table built for its type under the given identifier. A null
            /// object returns false without touching the database.
            /// </summary>
            public bool Save(string identifier, object obj)
            {
                if (obj == null) return false;
                var options = new SyncBuildOptions(this);
                options.Identifier = identifier;
                var table = this.GetObjectTable(obj.GetType(), options);
                return table.Save(obj);
            }

            /// <summary>
            /// StateSyncEntry gets the prefixing, indexed builder, and the four shared types get
            /// SyncBuilder's annotation mapping. Any other type uses SqlNado's default builder.
            /// </summary>
            protected override SQLiteObjectTableBuilder CreateObjectTableBuilder(Type type, SQLiteBuildTableOptions? options)
            {
                if (type == typeof(StateSyncEntry)) return new StateSyncEntryBuilder(this, type, (SyncBuildOptions?)options);
                if (type == typeof(StateSyncChange) || type == typeof(StateSyncJob) || type == typeof(StateSyncJobChange) ||
                    type == typeof(StateSyncDownload)) return new SyncBuilder(this, type, options);
                return base.CreateObjectTableBuilder(type, options);
            }
        }

        /// <summary>
        /// Carries the endpoint identifier. Returning it as CacheKey gives each endpoint's build
        /// options a distinct key, and the shared tables' options share a null key.
        /// </summary>
        class SyncBuildOptions : SQLiteBuildTableOptions
        {
            public override string? CacheKey => Identifier;
            public string? Identifier { get; set; }

            public SyncBuildOptions(SyncDb database) : base(database) { }
        }

        /// <summary>
        /// Builds an endpoint's entry table with a unique index named
        /// &lt;identifier&gt;_ParentId_Name, so two siblings in one endpoint cannot share a name.
        /// Without options no index is created.
        /// </summary>
        class StateSyncEntryBuilder : IdentifierBuilder
        {
            public SQLiteIndexAttribute Index { get; }

            public StateSyncEntryBuilder(SQLiteDatabase database, Type type, SyncBuildOptions? options)
                : base(database, type, options)
            {
                if (Options != null)
                {
                    Index = new SQLiteIndexAttribute(Options.Identifier + "_ParentId_Name");
                    Index.IsUnique = true;
                }
            }

            /// <summary>
            /// ParentId and Name share this one index object, so the two columns form a single
            /// composite unique index.
            /// </summary>
            protected override SQLiteColumnAttribute? AddAnnotationAttributes(PropertyInfo property, SQLiteColumnAttribute? attribute)
            {
                if (property == null) throw new ArgumentNullException(nameof(property));
                var attr = base.AddAnnotationAttributes(property, attribute);
                if (Options != null)
                {
                    if (property.Name == nameof(StateSyncEntry.ParentId) || property.Name == nameof(StateSyncEntry.Name))
                    {
                        attr.Indices.Add(Index);
                    }
                }
                return attr;
            }
        }

        /// <summary>
        /// Prefixes table names with Options.Identifier and an underscore, the same form
        /// GetTableName produces. Without options the base name is used unchanged.
        /// </summary>
        class IdentifierBuilder : SyncBuilder
        {
            public new SyncBuildOptions? Options => (SyncBuildOptions?)base.Options;

            public IdentifierBuilder(SQLiteDatabase database, Type type, SyncBuildOptions? options)
                : base(database, type, options)
            { 
            }

            protected override SQLiteObjectTable CreateObjectTable(string name)
            {
                if (Options == null) return base.CreateObjectTable(name);
                return base.CreateObjectTable(Options.Identifier + "_" + name);
            }
        }

        /// <summary>
        /// Translates System.ComponentModel.DataAnnotations attributes on the state types into
        /// SqlNado column settings.
        /// </summary>
        class SyncBuilder : SQLiteObjectTableBuilder
        {
            public SyncBuilder(SQLiteDatabase database, Type type, SQLiteBuildTableOptions? options) : base(database, type, options)
            {
            }

            protected override SQLiteColumnAttribute? AddAnnotationAttributes(PropertyInfo property, SQLiteColumnAttribute? attribute)
            {
                if (property == null) throw new ArgumentNullException(nameof(property));

                // NotMapped properties are marked Ignore, so they get no column.
                var notMapped = property.GetCustomAttribute<NotMappedAttribute>();
                if (notMapped != null)
                {
                    // A column attribute is created only when an annotation needs one. A property
                    // with no annotations returns whatever attribute was passed in, possibly null.
                    attribute = attribute ?? CreateColumnAttribute();
                    attribute.Ignore = true;
                }

                var column = property.GetCustomAttribute<ColumnAttribute>();
                if (column != null)
                {
                    attribute = attribute ?? CreateColumnAttribute();
                    if (!String.IsNullOrWhiteSpace(column.Name))
                    {
                        attribute.Name = column.Name;
                    }

                    // ColumnAttribute.Order is -1 when unset, so only an explicit order changes
                    // the column's sort order.
                    if (column.Order != -1)
                    {
                        attribute.SortOrder = column.Order;
                    }

                    if (!String.IsNullOrWhiteSpace(column.TypeName))
                    {
                        attribute.DataType = column.TypeName;
                    }
                }

                // Key marks the primary key, and Required below makes the column NOT NULL.
                var key = property.GetCustomAttribute<KeyAttribute>();
                if (key != null)
                {
                    attribute = attribute ?? CreateColumnAttribute();
                    attribute.IsPrimaryKey = true;
                }

                var required = property.GetCustomAttribute<RequiredAttribute>();
                if (required != null)
                {
                    attribute = attribute ?? CreateColumnAttribute();
                    attribute.IsNullable = false;
                }

                var dbGen = property.GetCustomAttribute<DatabaseGeneratedAttribute>();
                // Only Identity is mapped, to an auto-incrementing column; Computed leaves the
                // column as it is.
                if (dbGen != null && dbGen.DatabaseGeneratedOption != DatabaseGeneratedOption.None)
                {
                    switch (dbGen.DatabaseGeneratedOption)
                    {
                        case DatabaseGeneratedOption.Identity:
                            attribute = attribute ?? CreateColumnAttribute();
                            attribute.AutoIncrements = true;
                            break;
                    }
                }

                return attribute;
            }
        }
    }
}
