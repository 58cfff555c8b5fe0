/*
 * Builds the Serilog-backed logger for an add-in process. ParseLogLevel turns a --loglevel
 * argument into the minimum level for Create. Create picks a log directory: the Desktop Connector
 * folder under local app data when that folder exists, otherwise the machine-wide common
 * application data folder. It opens a daily-rolling JSON file sink and wraps it in
 * AddInProcessSerilogLogger. The caller receives the wrapper together with the Serilog logger as
 * an IDisposable, which it owns. RegisterCrashHandlers takes both and disposes the Serilog logger
 * itself when an unhandled exception terminates the process.
 */
using System;
using System.Diagnostics;
using System.IO;
using Autodesk.Common.Logging;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting.Json;
using ILogger = Autodesk.Common.Logging.ILogger;

namespace JALVIREX.AddInProcess.Common.Logging
{
  public static class AddInProcessLoggerFactory
  {
    // DC hosted path constants
    private const string AutodeskFolder = "Autodesk";
    private const string DesktopConnectorFolder = "Desktop Connector";
    private const string FileOperationsSystemFolder = "File Operations System";
    private const string LogsFolder = "Logs";
    private const string JalvirexFolder = "JALVIREX";
    /// <summary>
    /// With daily rolling, Serilog keeps this many files for the path and deletes older ones, so
    /// about a week of history survives.
    /// </summary>
    private const int RetainedFileCountLimit = 7;
    private const string LogLevelArgPrefix = "--loglevel=";

    /// <summary>
    /// Scans command line args for --loglevel=VALUE where VALUE is a valid LogEventLevel enum name (case-insensitive).
    /// Defaults to Information when absent or unrecognised.
    /// </summary>
    public static LogEventLevel ParseLogLevel(string[] args)
    {
      if (args == null || args.Length == 0)
        return LogEventLevel.Information;

      // The first argument whose value parses wins; an argument with the prefix but an unknown
      // value is skipped and scanning continues.
      foreach (var arg in args)
      {
        if (!arg.StartsWith(LogLevelArgPrefix, StringComparison.OrdinalIgnoreCase))
          continue;

        var value = arg.Substring(LogLevelArgPrefix.Length);
        // Example: "--LogLevel=debug" matches the prefix regardless of case, and the
        // case-insensitive parse of "debug" yields Debug. "--loglevel=loud" fails to parse and is
        // ignored. Enum.TryParse also accepts numeric text, so "--loglevel=3" gives Warning.
        if (Enum.TryParse<LogEventLevel>(value, ignoreCase: true, out var parsed))
          return parsed;
      }

      return LogEventLevel.Information;
    }

    /// <summary>
    /// Throws InvalidOperationException, before any sink is opened, when neither log directory can
    /// be created.
    /// </summary>
    public static (ILogger logger, IDisposable serilogInstance) Create(string processName, LogEventLevel minimumLevel = LogEventLevel.Information)
    {
      string logFilePath = GetLogFilePath(processName);

      // shared: true lets several processes append to one file. RollingInterval.Day makes Serilog
      // insert a date stamp before the .log extension, right after the trailing underscore in the
      // name.
      var serilog = new LoggerConfiguration()
        .MinimumLevel.Is(minimumLevel)
        .Enrich.WithThreadId()
        .Enrich.WithProperty("ProcessName", processName)
        .Enrich.WithProperty("ProcessId", Process.GetCurrentProcess().Id)
        .WriteTo.File(
          path: logFilePath,
          formatter: new JsonFormatter(),
          shared: true,
          rollingInterval: RollingInterval.Day,
          retainedFileCountLimit: RetainedFileCountLimit)
        .CreateLogger();

      // The wrapper's Dispose does nothing, so the second element is the only handle that flushes
      // and closes the file sink.
      return (new AddInProcessSerilogLogger(serilog), serilog);
    }

    private static string GetLogFilePath(string processName)
    {
      // Try DC hosted path first
      string dcLogDirectory = GetDcHostedLogDirectory();
      // The DC path is used only when the Desktop Connector base folder exists and its
      // JALVIREX\Logs subfolder can be created; either failure falls through to the standalone
      // folder.
      if (dcLogDirectory != null && TryCreateDirectory(dcLogDirectory))
        return Path.Combine(dcLogDirectory, $"{processName}_AddInProcess_.log");

      // Standalone fallback: C:\ProgramData\Autodesk\File Operations System\Logs
      string standaloneLogDirectory = GetStandaloneLogDirectory();
      if (TryCreateDirectory(standaloneLogDirectory))
        return Path.Combine(standaloneLogDirectory, $"{processName}_AddInProcess_.log");

      throw new InvalidOperationException(
        $"Unable to create log directory for AddInProcess. Verify permissions for ProgramData or CommonApplicationData directory.");
    }

    /// <summary>
    /// CreateDirectory also succeeds when the folder already exists, so true means the folder is
    /// present. Only access, argument and I/O exceptions become false; any other exception type
    /// propagates to the caller.
    /// </summary>
    private static bool TryCreateDirectory(string path)
    {
      try
      {
        Directory.CreateDirectory(path);
        return true;
      }
      catch (UnauthorizedAccessException)
      {
        return false;
      }
      catch (ArgumentException)
      {
        return false;
      }
      catch (IOException)
      {
        return false;
      }
    }

    /// <summary>
    /// Registers appdomain-level crash handlers so that unexpected exits are logged.
    /// Call immediately after <see cref="Create"/> in each process's Program.cs.
    /// </summary>
    public static void RegisterCrashHandlers(ILogger logger, IDisposable serilogInstance, System.Action onSerilogDisposed = null)
    {
      // Through the adapter, this tag becomes the Tags property, joined with any tags the logger
      // already carries.
      var crashTag = new[] { "AddinProcessCrash" };

      // Handlers are added to process-wide events and never removed, so calling this method twice
      // logs each crash twice.
      AppDomain.CurrentDomain.UnhandledException += (s, e) =>
      {
        var ex = e.ExceptionObject as Exception;
        logger.Log(LogType.Fatal, crashTag, null, ex,
          "Unhandled exception (IsTerminating={IsTerminating})", e.IsTerminating);
        // The cast matches the Logger that Create returns, so that file is flushed and closed
        // before the process ends. The callback runs after this, so anything it logs through this
        // logger arrives after the sink has closed.
        if (e.IsTerminating)
        {
          (serilogInstance as Logger)?.Dispose();
          onSerilogDisposed?.Invoke();
        }
      };

      // Logged at Error rather than Fatal, since SetObserved keeps the process alive.
      System.Threading.Tasks.TaskScheduler.UnobservedTaskException += (s, e) =>
      {
        logger.Log(LogType.Error, crashTag, null, e.Exception, "Unobserved task exception");
        e.SetObserved(); // suppress default termination so process keeps running
      };
    }

    private static string GetDcHostedLogDirectory()
    {
      // DC hosts AddInProcess under C:\Users\{user}\AppData\Local\Autodesk\Desktop Connector
      var localAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
      var dcBasePath = Path.Combine(localAppDataPath, AutodeskFolder, DesktopConnectorFolder);

      // A missing base folder returns null, which sends GetLogFilePath to the standalone path;
      // only folders below an existing base are ever created.
      if (!Directory.Exists(dcBasePath))
      {
        return null;
      }

      // Log directory: {DC}\JALVIREX\Logs
      return Path.Combine(dcBasePath, JalvirexFolder, LogsFolder);
    }

    private static string GetStandaloneLogDirectory()
    {
      // JALVIREX root container (no JALVIREX subfolder): C:\ProgramData\Autodesk\File Operations System\Logs
      var commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
      return Path.Combine(commonAppData, AutodeskFolder, FileOperationsSystemFolder, LogsFolder);
    }
  }

  /// <summary>
  /// ILogger adapter over Serilog.
  /// </summary>
  internal sealed class AddInProcessSerilogLogger : ILogger, IPerformanceLog, IDisposable
  {
    /// <summary>
    /// Shared by the root adapter and by every child from CreateContextLogger or MergeLoggers, so
    /// all of them write to the same file.
    /// </summary>
    private readonly Serilog.ILogger _serilog;
    /// <summary>
    /// Case-insensitive, so "Crash" and "crash" collapse into one tag.
    /// </summary>
    private readonly System.Collections.Generic.HashSet<string> _tags;
    private readonly System.Collections.Generic.Dictionary<string, string> _contextProperties;

    internal AddInProcessSerilogLogger(Serilog.ILogger serilog)
    {
      _serilog = serilog ?? throw new System.ArgumentNullException(nameof(serilog));
      _tags = new System.Collections.Generic.HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
      _contextProperties = new System.Collections.Generic.Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Copies the parent's set and dictionary, so a child's additions never reach the parent.
    /// Example: parent {"Job":"1"} and child {"job":"2"} give the child one key, Job, with value 2,
    /// while the parent keeps 1.
    /// </summary>
    private AddInProcessSerilogLogger(AddInProcessSerilogLogger parent, System.Collections.Generic.IEnumerable<string> tags, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> contextProperties)
    {
      _serilog = parent._serilog;
      _tags = new System.Collections.Generic.HashSet<string>(parent._tags, System.StringComparer.OrdinalIgnoreCase);
      if (tags != null)
        _tags.UnionWith(tags);

      _contextProperties = new System.Collections.Generic.Dictionary<string, string>(parent._contextProperties, System.StringComparer.OrdinalIgnoreCase);
      if (contextProperties != null)
      {
        foreach (var kvp in contextProperties)
          _contextProperties[kvp.Key] = kvp.Value;
      }
    }

    public void Log(LogType logType, string messageTemplate, params object[] propertyValues)
    {
      Log(logType, null, null, null, messageTemplate, propertyValues);
    }

    public void Log(LogType logType, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues)
    {
      Log(logType, null, customProperties, null, messageTemplate, propertyValues);
    }

    public void Log(LogType logType, System.Collections.Generic.IEnumerable<string> tags, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues)
    {
      Log(logType, tags, customProperties, null, messageTemplate, propertyValues);
    }

    public void Log(LogType logType, System.Collections.Generic.IEnumerable<string> tags, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> customProperties, System.Exception ex, string messageTemplate, params object[] propertyValues)
    {
      // Builds a per-call context: the merged tags as one comma-separated Tags property, then the
      // call's custom properties, then the stored context properties. The stored fields are left
      // unchanged.
      var contextual = _serilog;

      // Merge tags
      var allTags = new System.Collections.Generic.HashSet<string>(_tags, System.StringComparer.OrdinalIgnoreCase);
      if (tags != null)
        allTags.UnionWith(tags);
      if (allTags.Count > 0)
        contextual = contextual.ForContext("Tags", string.Join(",", allTags));

      // Merge custom properties
      if (customProperties != null)
      {
        foreach (var kvp in customProperties)
          contextual = contextual.ForContext(kvp.Key, kvp.Value);
      }

      // Merge context properties
      foreach (var kvp in _contextProperties)
        contextual = contextual.ForContext(kvp.Key, kvp.Value);

      var serilogLevel = MapLogType(logType);
      // The exception overload keeps the exception on the event, and JsonFormatter writes it as a
      // separate field.
      if (ex != null)
        contextual.Write(serilogLevel, ex, messageTemplate, propertyValues);
      else
        contextual.Write(serilogLevel, messageTemplate, propertyValues);
    }

    public ILogger CreateContextLogger(System.Collections.Generic.IEnumerable<string> tags, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> contextProperties)
    {
      return new AddInProcessSerilogLogger(this, tags, contextProperties);
    }

    public ILogger MergeLoggers(ILogger sourceLogger)
    {
      // The result keeps the source's tags and properties and adds this logger's, with this
      // logger's values winning on equal keys; it writes through the source's Serilog logger.
      if (sourceLogger is AddInProcessSerilogLogger src)
      {
        var merged = new AddInProcessSerilogLogger(src, _tags, _contextProperties);
        return merged;
      }

      // Any other ILogger implementation is ignored, and the result is a plain copy of this
      // logger.
      return new AddInProcessSerilogLogger(this, null, null);
    }

    /// <summary>
    /// Returns the adapter itself, which implements IPerformanceLog; none of the arguments are
    /// written.
    /// </summary>
    public IPerformanceLog CreatePerformanceLog(LogType logType, System.Collections.Generic.IEnumerable<string> tags, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues)
    {
      // No-op is intentional.
      return this;
    }

    /// <summary>
    /// Properties passed here are not stored, so later events lack them; CreateContextLogger is the
    /// path that attaches lasting properties.
    /// </summary>
    public void AddCustomProperties(System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> customProperties)
    {
      // No-op for AddInProcess Serilog adapter
    }

    /// <summary>
    /// Disposing an adapter or any child therefore leaves the shared Serilog logger writing.
    /// </summary>
    public void Dispose()
    {
      // Note: we don't own the Serilog logger lifecycle here; the caller of Create disposes it
    }

    private static LogEventLevel MapLogType(LogType logType)
    {
      switch (logType)
      {
        case LogType.Trace: return LogEventLevel.Verbose;
        case LogType.Debug: return LogEventLevel.Debug;
        case LogType.Information: return LogEventLevel.Information;
        case LogType.Warning: return LogEventLevel.Warning;
        case LogType.Error: return LogEventLevel.Error;
        case LogType.Fatal: return LogEventLevel.Fatal;
        // Any LogType value outside the six listed maps to Information.
        default: return LogEventLevel.Information;
      }
    }
  }
}
