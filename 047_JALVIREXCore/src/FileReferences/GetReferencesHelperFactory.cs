/*
 * Resolves the files that a given file references, checking a cache before calling the file
 * operation manager and storing fresh results back. GetReferencesHelperFactory only closes over
 * the cache manager, so every helper it creates shares that cache. GetReferences handles one file.
 * GetReferencesDeep walks references transitively through GetReferencesRecursively, which gathers
 * results, failures and cache errors in instance fields that are reset at the start of each deep
 * call, so overlapping deep calls on one helper would share them. Both time their work with
 * ExecuteAndLogTime and report outcomes, including caught exceptions, in a GetReferencesResults.
 */
using JALVIREX.Core.Caching;
using JALVIREX.Core.Contracts;
using JALVIREX.Core.Internal;
using JALVIREX.Core.Utils;
using JALVIREX.Logger;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using JALVIREX.Common.Utils;

namespace JALVIREX.Core.FileReferences
{
    internal sealed class GetReferencesHelperFactory : IGetReferencesHelperFactory
    {
        private readonly Func<IGetReferencesHelper> _createGetReferencesHelperFunc;

        public GetReferencesHelperFactory(IGetReferencesCacheManager getReferencesCacheManager)
        {
            _createGetReferencesHelperFunc = () => new GetReferencesHelper(getReferencesCacheManager);
        }

        public IGetReferencesHelper CreateGetReferencesHelper()
        {
            return _createGetReferencesHelperFunc();
        }
    }

    internal sealed class GetReferencesHelper : IGetReferencesHelper
    {
        private readonly IGetReferencesCacheManager _getReferencesCacheManager;

        /// <summary>
        /// Create new helper
        /// </summary>
        /// <param name="getReferencesCacheManager"></param>
        /// <exception cref="ArgumentNullException"><paramref name="getReferencesCacheManager"/> is null</exception>
        public GetReferencesHelper(IGetReferencesCacheManager getReferencesCacheManager)
        {
            _getReferencesCacheManager = getReferencesCacheManager ?? throw new ArgumentNullException(nameof(getReferencesCacheManager));
        }

        /// <summary>
        /// Returns a result keyed by the single file, or one carrying the exception if the cache or
        /// the lookup threw. Cache errors are only logged as warnings and never fail the call.
        /// </summary>
        public GetReferencesResults GetReferences(string file, IDictionary<string, string> properties)
        {
            GetReferencesResults result = null;
            var time = ExecuteAndLogTime(() =>
            {
                try
                {
                    // GetItem reports cache problems through this string rather than by throwing;
                    // a miss is signalled by a null return.
                    string cacheException = string.Empty;
                    var getRefResult = _getReferencesCacheManager.GetItem(file, properties, ref cacheException);
                    if (getRefResult == null)
                    {
                        if (!string.IsNullOrWhiteSpace(cacheException))
                        {
                            JalvirexRollingLog.Instance.LogWarning(string.Format(Resource.GenericFrameworkCacheErrorStub, cacheException));
                        }
                        JalvirexRollingLog.Instance.LogInformation($"Result not found in cache for {file}. Calling GetReferences...");
                        // On a miss the lookup goes to the file operation manager, and the fresh
                        // result is written back so a later call with the same file and properties
                        // may be served from the cache.
                        getRefResult = FileOperationManager.Instance.References.GetReferences(file, properties);
                        //Cache new result
                        _getReferencesCacheManager.SetItem(file, properties, getRefResult, ref cacheException);
                        if (!string.IsNullOrWhiteSpace(cacheException))
                        {
                            JalvirexRollingLog.Instance.LogWarning(string.Format(Resource.GenericFrameworkCacheErrorStub, cacheException));
                        }
                    }
                    else
                    {
                        JalvirexRollingLog.Instance.LogInformation($"Result found in cache for {file}.  Skipping call to GetReferences.");
                    }
                    // File paths are compared case-insensitively, matching the map used by the
                    // deep walk.
                    var dict = new Dictionary<string, GetReferencesResult>(StringComparer.InvariantCultureIgnoreCase) {{file, getRefResult}};
                    result = new GetReferencesResults(file, dict, null, null);
                }
                catch (Exception ex)
                {
                    result = new GetReferencesResults(file, null, null, ex);
                }
                finally
                {
                    //log post condition exceptions
                    var checker = new PostFileOpConditionChecker(file, nameof(GetReferences));
                    // Runs in finally, so post-operation conditions are logged whether the lookup
                    // succeeded or threw.
                    checker.LogAllErrors();
                }
            });
            if (result != null)
            {
                // The elapsed time is attached after the timed block, so it covers cache access,
                // the lookup and the post-condition check.
                result.ElapsedExecutionTime = time;
            }
            return result;
        }

        /// <summary>
        /// Per-walk state shared by GetReferencesDeep and every level of GetReferencesRecursively:
        /// the map of visited paths to results, the paths whose lookup failed, and cache error
        /// texts. The recursion itself runs on the calling thread.
        /// </summary>
        private ConcurrentDictionary<string, GetReferencesResult> m_GetFileReferencesMap;
        private ConcurrentBag<string> m_FailuresMap;
        private ConcurrentBag<string> m_Exceptions;
        /// <summary>
        /// The start time and root extension are what CheckForUpdatedProviders compares against;
        /// once m_UpdatedProviders is non-empty, the walk stops.
        /// </summary>
        private DateTime m_StartTime;
        private string m_UpdatedProviders;
        private string m_RootFileExtension;
        /// <summary>
        /// Example: root A references B and C, and B references C. A is looked up and stored; B is
        /// reserved and walked, which reserves and walks C; when A's loop reaches C the reservation
        /// already exists, so C is looked up once. Outcomes are checked in order: cancellation
        /// throws, a provider update becomes an exception result, a root failure is returned as is,
        /// and otherwise the full map and failure list are returned.
        /// </summary>
        public GetReferencesResults GetReferencesDeep(string file, IDictionary<string, string> properties, CancellationToken token)
        {
            m_GetFileReferencesMap = new ConcurrentDictionary<string, GetReferencesResult>(StringComparer.InvariantCultureIgnoreCase);
            m_FailuresMap = new ConcurrentBag<string>();
            m_Exceptions = new ConcurrentBag<string>();
            m_StartTime = DateTime.UtcNow;
            m_RootFileExtension = Path.GetExtension(file);
            m_UpdatedProviders = null;

            GetReferencesResults result = null;
            var time = ExecuteAndLogTime(() =>
            {
                result = GetReferencesRecursively(file, properties, token, true);
            });

            //check if the user cancelled the operation
            if (token.IsCancellationRequested)
            {
                result = new GetReferencesResults(file, null, null, null);
                // Cancellation is surfaced by throwing OperationCanceledException rather than by
                // returning a partial map.
                token.ThrowIfCancellationRequested();
            }
            else if (!string.IsNullOrEmpty(m_UpdatedProviders))
            {
                // The partial map is discarded, and the exception result names the providers that
                // changed after the walk began.
                result = new GetReferencesResults(file, null, null, new Exception(string.Format(Resource.ProviderUpdatedInBetweenOperationsEx, m_UpdatedProviders)));
            }
            else
            {
                // The recursion returns a non-null result only when the root file's lookup threw,
                // so that exception result is returned directly.
                if (result != null) //the first file doesn't have to be ok
                {
                    return result;
                }
                result = new GetReferencesResults(file, m_GetFileReferencesMap,
                                                  m_FailuresMap, null);
            }
            if (m_Exceptions.Count > 0)
            {
                //log exception occurred in the ExtServiceController
                var distinctExceptions = m_Exceptions.Distinct(StringComparer.InvariantCultureIgnoreCase);
                Dictionary<String, object> logProperties = new Dictionary<String, Object>();

                var counter = 0;
                foreach (var ex in distinctExceptions)
                {
                    counter++;
                    logProperties.Add($"Error #{counter}", ex);
                }

                JalvirexRollingLog.Instance.LogWarning(string.Format(Resource.GenericFrameworkCacheErrorStub, "Multiple"), logProperties);
            }
            result.ElapsedExecutionTime = time;
            return result;
        }

        /// <summary>
        /// Visits one file and then each file it references. The return value is non-null only for
        /// an exception on the root file; every other outcome goes into the shared fields.
        /// </summary>
        private GetReferencesResults GetReferencesRecursively(string fileName, IDictionary<string, string> providerProperties, CancellationToken token, bool isRootFile = false)
        {
            // Cancellation stops the walk at the next file visited; GetReferencesDeep then throws.
            if (token.IsCancellationRequested)
            {
                return null;
            }

            //check if there is any updated Providers if so cancel the operation
            var coreOpMgr = FileOperationManager.Instance.CoreOperationManger;
            // Providers are rechecked before every file until one reports an update. When the core
            // operation manager is absent or an update is already recorded, the file is not
            // visited.
            if (string.IsNullOrEmpty(m_UpdatedProviders) && coreOpMgr != null)
            {
                m_UpdatedProviders = coreOpMgr.CheckForUpdatedProviders(m_RootFileExtension, m_StartTime);
                if (!string.IsNullOrEmpty(m_UpdatedProviders))
                {
                    return null;
                }
            }
            else
            {
                return null;
            }

            GetReferencesResult GetFileReferencesResults = null;
            try
            {
                string cacheException = string.Empty;
                // Same cache-first lookup as GetReferences, but cache errors are collected in
                // m_Exceptions, tagged GetItem or SetItem, instead of being logged per file.
                GetFileReferencesResults = _getReferencesCacheManager.GetItem(fileName, providerProperties, ref cacheException);
                if (GetFileReferencesResults == null)
                {
                    if (!string.IsNullOrWhiteSpace(cacheException))
                    {
                        m_Exceptions.Add($"GetItem:{cacheException}");
                    }
                    GetFileReferencesResults = FileOperationManager.Instance.References.GetReferences(fileName, providerProperties);
                    //Cache new result
                    _getReferencesCacheManager.SetItem(fileName, providerProperties, GetFileReferencesResults, ref cacheException);
                    if (!string.IsNullOrWhiteSpace(cacheException))
                    {
                        m_Exceptions.Add($"SetItem:{cacheException}");
                    }
                }

                // A file counts as failed when the lookup did not succeed or any provider failed;
                // its references are still walked.
                if (!(GetFileReferencesResults.Success && !GetFileReferencesResults.ProviderFailureOccurred))
                {
                    m_FailuresMap.Add(fileName);
                }
            }
            catch (Exception ex)
            {
                // An exception on the root file ends the walk with an exception result. For a
                // referenced file, the failure is recorded and its own references are not walked.
                if (isRootFile)
                    return new GetReferencesResults(fileName, null, null, ex);
                else
                {
                    GetFileReferencesResults = GetReferencesResult.CreateExceptionResult(fileName, ex);
                    m_FailuresMap.Add(fileName);
                    return null;
                }
            }
            finally
            {
                //log post condition exceptions
                var checker = new PostFileOpConditionChecker(fileName, nameof(GetReferencesRecursively));
                checker.LogAllErrors();

                // Runs in finally, so the visited file's entry is set even when the lookup threw,
                // replacing the null placeholder a parent reserved for it.
                m_GetFileReferencesMap.AddOrUpdate(fileName, GetFileReferencesResults,
                    (x, y) =>
                    {
                        return GetFileReferencesResults;
                    });
            }

            GetReferencesResult result = null;
            foreach (var fileProviderResult in GetFileReferencesResults.FileReferenceProviderResults)
            {
                foreach (var index in fileProviderResult.FileReferences)
                {
                    // TryAdd with a null value reserves the path before recursing, so a file
                    // reached from several places, or through a cycle, is visited once.
                    if (m_GetFileReferencesMap.TryAdd(index.FullPath, result))
                    {
                        GetReferencesRecursively(index.FullPath, providerProperties, token);
                    }
                }
            }

            return null;
        }
        
        /// <summary>
        /// Times the action with a Stopwatch inside a using scope and returns the elapsed time;
        /// exceptions from the action are not caught here.
        /// </summary>
        public static TimeSpan ExecuteAndLogTime(Action action)
        {
            Stopwatch sw = new Stopwatch();
            using (new JALVIREX.Common.Utils.StopwatchStartAndStop(sw))
            {
                action();
            }
            return sw.Elapsed;
        }
    }
}
