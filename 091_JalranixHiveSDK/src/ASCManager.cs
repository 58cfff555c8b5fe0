/*
 * Wraps one native export that returns a path string. It logs before the call, logs the returned
 * value on success, and logs each failure before rethrowing it. Callers get either the native
 * string or the original exception, because no exception is swallowed.
 */
using System;
using System.Collections.Generic;
using Autodesk.Common.Logging;
using System.Runtime.InteropServices;

/// <summary>
/// Calls the native GetSharedComponentsPath export of DBXEngineInit.dll
/// and logs the outcome of the call.
/// </summary>
public sealed class ASCManager
{
    private readonly ILogger _logger;
    private const string DllName = "DBXEngineInit.dll";

    public ASCManager(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Cdecl P/Invoke. The BStr return marshaling makes the runtime convert the returned BSTR to a
    /// managed string and free the native BSTR.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetSharedComponentsPath")]
    [return: MarshalAs(UnmanagedType.BStr)]
    private static extern string GetSharedComponentsPath();

    public string GetSharedComponentsPathManaged()
    {
        _logger.Log(LogType.Debug, "ASCManager: Calling {DllName}!GetSharedComponentsPath...", DllName);
        try
        {
            // The DLL is loaded lazily on the first call, so a missing DLL or export surfaces
            // here, not at construction, as DllNotFoundException or EntryPointNotFoundException.
            var sharedComponentsPath = GetSharedComponentsPath();
            _logger.Log(LogType.Info,
                "ASCManager: GetSharedComponentsPath returned {SharedComponentsPath}",
                sharedComponentsPath);
            return sharedComponentsPath;
        }
        catch (DllNotFoundException dllNotFoundEx)
        {
            // The specific catch clauses run before the general one. Each passes the exception to
            // the logger with empty tag and property collections, then rethrows with a bare throw
            // so the stack trace is kept.
            _logger.Log(LogType.Error, default(IEnumerable<string>), default(IEnumerable<KeyValuePair<string, string>>),
                dllNotFoundEx, "ASCManager: {DllName} could not be loaded.", DllName);
            throw;
        }
        catch (EntryPointNotFoundException entryPointNotFoundEx)
        {
            _logger.Log(LogType.Error, default(IEnumerable<string>), default(IEnumerable<KeyValuePair<string, string>>),
                entryPointNotFoundEx, "ASCManager: GetSharedComponentsPath export not found in {DllName}.", DllName);
            throw;
        }
        catch (SEHException sehEx)
        {
            // ErrorCode is formatted as eight uppercase hex digits, so 5 is logged as 0x00000005
            // and -1 as 0xFFFFFFFF.
            _logger.Log(LogType.Error, default(IEnumerable<string>), default(IEnumerable<KeyValuePair<string, string>>),
                sehEx, "ASCManager: Native SEH exception from {DllName}. Error code: {ErrorCode}",
                DllName, $"0x{sehEx.ErrorCode:X8}");
            throw;
        }
        catch (Exception ex)
        {
            _logger.Log(LogType.Error, default(IEnumerable<string>), default(IEnumerable<KeyValuePair<string, string>>),
                ex, "ASCManager: Error calling {DllName}", DllName);
            throw;
        }
    }
}
