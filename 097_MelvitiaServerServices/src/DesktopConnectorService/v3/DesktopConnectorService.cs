/*
 * Exposes a WCF contract for the desktop client and forwards each call to an inner service of the
 * same shape. Arguments are converted to the inner types with ToTip and ToEnum, and results are
 * wrapped back into contract types. Every call runs through an APIWrapper overload. It rethrows
 * inner faults as contract faults and turns other exceptions into a ProviderFault or MelvitiaFault
 * after posting an error. Some calls instead return an empty result when the failure is a
 * cancellation. Property calls pass through a converter so clients exchange pre-V7 definitions,
 * ids and values.
 */
namespace Melvitia.Server.Services.DesktopConnectorService.v3
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using System.Reflection;
  using System.Runtime.CompilerServices;
  using System.ServiceModel;
  using Melvitia.Server.Core.Exceptions;
  using Melvitia.Server.Core.Messaging;
  using Melvitia.Server.Core.Service;
  using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
  using Melvitia.Server.Core.Utils;
  using Melvitia.Server.Services.DesktopConnectorService.BackwardCompatibility;
  using Autodesk.Extensions;

  /// <summary>
  /// Represents the native desktop client web service.
  /// </summary>
  [ServiceBehavior(
      Name = Name,
      Namespace = Namespace,
      EnsureOrderedDispatch = false,
      IgnoreExtensionDataObject = false,
      IncludeExceptionDetailInFaults = true,
      InstanceContextMode = InstanceContextMode.Single,
      AddressFilterMode = AddressFilterMode.Exact,
      UseSynchronizationContext = false,
      ConcurrencyMode = ConcurrencyMode.Multiple,
      ValidateMustUnderstand = true,
      ConfigurationName = Name,
      AutomaticSessionShutdown = true,
      MaxItemsInObjectGraph = int.MaxValue)]
  internal sealed class DesktopConnectorService : WcfServiceBase, IDesktopConnectorService
  {
    internal const string Name = "DesktopConnectorService";
    internal const string Namespace = "http://schemas.northwind.example/ws/DesktopConnectorService/v3";
    internal const string Endpoint = "://localhost/Northwind/DesktopConnectorService/v3";
    /// <summary>
    /// Inner service that receives every forwarded call. It is set once in the constructor and read
    /// concurrently, because the service is a single instance with ConcurrencyMode.Multiple.
    /// </summary>
    private readonly Core.Service.DesktopConnectorService.vtip.IDesktopConnectorService _tipService;

    /// <summary>
    /// The name, abbreviation, version and namespace constants are reported together by
    /// GetServiceInformation.
    /// </summary>
    internal const string Abbreviation = "DS";
    internal const string VersionAbbreviation = "v3";
    /// <summary>
    /// Prepended to the calling member name to form the scope text of every posted error, for
    /// example ExceptionPrefix + "GetDataSources".
    /// </summary>
    private const string ExceptionPrefix = "v3.DesktopConnectoerService error: ";
    /// <summary>
    /// Translates between current and pre-V7 property definitions, ids and values, in both
    /// directions.
    /// </summary>
    private readonly IPropertiesBackwardCompatibilityPreV7 _propertiesBackwardCompatibilityPreV7;

    /// <summary>
    /// Both dependencies go through Check.IsNotNull before they are stored. The single shared
    /// instance never replaces them afterwards.
    /// </summary>
    public DesktopConnectorService(Core.Service.DesktopConnectorService.vtip.IDesktopConnectorService tipService, IPropertiesBackwardCompatibilityPreV7 propertiesBackwardCompatibilityPreV7)
    {
      Check.IsNotNull(tipService, nameof(tipService));
      Check.IsNotNull(propertiesBackwardCompatibilityPreV7, nameof(propertiesBackwardCompatibilityPreV7));
      _tipService = tipService;
      _propertiesBackwardCompatibilityPreV7 = propertiesBackwardCompatibilityPreV7;
    }

    public override WcfServiceBase.ServiceInformation GetServiceInformation()
    {
      return new WcfServiceBase.ServiceInformation(Name, Abbreviation, VersionAbbreviation, Namespace, "ProcId", true);
    }

    /// <summary>
    /// A null context maps to IntPtr.Zero, so callers may omit the context. Otherwise the parent
    /// window handle is handed to GetExecutionContext to build the inner context.
    /// </summary>
    private Core.Service.DesktopConnectorService.vtip.ExecutionContext GetTipExecutionContext(DataContracts.ExecutionContext executionContext)
    {
      var handle = IntPtr.Zero;

      if (executionContext != null)
      {
        handle = executionContext.ParentWindowHandle;
      }

      return GetExecutionContext(handle);
    }

    #region IDesktopConnectorService Members

    public DataContracts.DropEffect CanDropFilesOnContainer(DataContracts.ExecutionContext context, DataContracts.DropEffect allowedDropEffect, DataContracts.ClipboardDataObject clipboardData, DataContracts.ItemId itemId)
    {
      // Enums are converted in both directions with ToEnum. A null clipboardData or itemId is
      // passed on as null through the ?. operator. Failures use the standard handlers, so they
      // always surface as faults.
      return APIWrapper(() => _tipService.CanDropFilesOnContainer(GetTipExecutionContext(context), allowedDropEffect.ToEnum<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DropEffect>(), clipboardData?.ToTip(), itemId?.ToTip()).ToEnum<DataContracts.DropEffect>());
    }

    public void Discover()
    {
      // Uses the void overload. A general exception there may show a tray balloon instead of being
      // logged, and cancellations are not treated specially.
      APIWrapper(() => _tipService.Discover());
    }

    public DataContracts.CommandResult DropFilesOnContainer(DataContracts.ExecutionContext executionContext, DataContracts.DropEffect allowedDropEffect, DataContracts.ClipboardDataObject clipboardData, DataContracts.ItemId container)
    {
      // A null inner result stays null. Passing null as the provider handler makes the overload
      // fall back to StandardProviderExceptionHandler. The cancellable handler returns an empty
      // CommandResult when the failure is an OperationCanceledException.
      return APIWrapper(() =>
      {
        var result = _tipService.DropFilesOnContainer(GetTipExecutionContext(executionContext), allowedDropEffect.ToEnum<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DropEffect>(), clipboardData?.ToTip(), container?.ToTip());

        if (result == null)
        {
          return null;
        }

        return new DataContracts.CommandResult(result);
      }, null, (ex, mn) => CancellableExceptionHandler(ex, mn, new DataContracts.CommandResult()));
    }

    public DataContracts.CommandResult ExecuteCommand(DataContracts.ExecutionContext executionContext, DataContracts.Command command, DataContracts.CommandContext commandContext)
    {
      // Same pattern as DropFilesOnContainer: a null result stays null, a cancellation yields an
      // empty CommandResult, and other failures become faults.
      return APIWrapper(() =>
      {
        var result = _tipService.ExecuteCommand(GetTipExecutionContext(executionContext), command?.ToTip(), commandContext?.ToTip());

        if (result == null)
        {
          return null;
        }

        return new DataContracts.CommandResult(result);
      }, null, (ex, mn) => CancellableExceptionHandler(ex, mn, new DataContracts.CommandResult()));
    }

    public void Exit()
    {
      APIWrapper(() => _tipService.Exit());
    }

    public void FileClosedWithinRunningProcess(DataContracts.ExecutionContext executionContext, int processId, string closedFilePath)
    {
      APIWrapper(() => _tipService.FileClosedWithinRunningProcess(GetTipExecutionContext(executionContext), processId, closedFilePath));
    }

    public IEnumerable<DataContracts.PropertyDefinition> GetAvailablePropertyDefinitions(DataContracts.ExecutionContext executionContext, Guid dataSourceInstanceId)
    {
      return APIWrapper(() =>
      {
        var result = _tipService.GetAvailablePropertyDefinitions(GetTipExecutionContext(executionContext), dataSourceInstanceId);

        if (result == null)
        {
          return null;
        }

        // ToArray forces the pre-V7 conversion and the wrapping inside the wrapper. Any exception
        // they throw is therefore turned into a fault here rather than escaping later during
        // serialization.
        return _propertiesBackwardCompatibilityPreV7
          .ConvertPropertyDefinitionsToPreV7(result)
          .Select(p => new DataContracts.PropertyDefinition(p))
          .ToArray();
      });
    }

    public IEnumerable<DataContracts.Item> GetChildren(DataContracts.ExecutionContext executionContext, DataContracts.ItemId parentContainerId, DataContracts.ChildOptions childOptions)
    {
      return APIWrapper(() =>
      {
        // ChildOptions is converted with ToEnum, and a null parent container id is passed on as
        // null.
        var result = _tipService.GetChildren(GetTipExecutionContext(executionContext), parentContainerId?.ToTip(), childOptions.ToEnum<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ChildOptions>());

        if (result == null)
        {
          return null;
        }

        // The Select is not materialized. Each Item is built when the caller enumerates the
        // sequence, after APIWrapper has returned, so those constructions are outside its try
        // block. A cancellation returns an empty sequence instead of a fault.
        return result.Select(i => new DataContracts.Item(i));
      }, null, (ex, mn) => CancellableExceptionHandler(ex, mn, Enumerable.Empty<DataContracts.Item>()));
    }

    public IEnumerable<DataContracts.Command> GetCommands(DataContracts.ExecutionContext executionContext, DataContracts.CommandContext commandContext)
    {
      return APIWrapper(() =>
      {
        var result = _tipService.GetCommands(GetTipExecutionContext(executionContext), commandContext?.ToTip());

        if (result == null)
        {
          return null;
        }

        // Materialized inside the wrapper, so Command construction failures are reported as
        // faults.
        return result.Select(c => new DataContracts.Command(c)).ToArray();
      });
    }

    public IEnumerable<DataContracts.DataSourceInstance> GetDataSources(DataContracts.ExecutionContext executionContext)
    {
      return APIWrapper(() =>
      {
        var result = _tipService.GetDataSources(GetTipExecutionContext(executionContext));

        if (result == null)
        {
          return null;
        }

        // Left lazy like GetChildren: each DataSourceInstance is created on enumeration, outside
        // the wrapper.
        return result.Select(d => new DataContracts.DataSourceInstance(d));
      });
    }

    public IEnumerable<DataContracts.PropertyDefinition> GetDefaultActivePropertyDefinitions(DataContracts.ExecutionContext executionContext, Guid dataSourceInstanceId)
    {
      return APIWrapper(() =>
      {
        var result = _tipService.GetDefaultActivePropertyDefinitions(GetTipExecutionContext(executionContext), dataSourceInstanceId);

        if (result == null)
        {
          return null;
        }

        // Same conversion as GetAvailablePropertyDefinitions, applied to the default active set.
        return _propertiesBackwardCompatibilityPreV7
          .ConvertPropertyDefinitionsToPreV7(result)
          .Select(p => new DataContracts.PropertyDefinition(p))
          .ToArray();
      });
    }

    public DataContracts.Item[] GetItemsByPaths(DataContracts.ExecutionContext executionContext, Guid dataSourceInstanceId, IEnumerable<string> paths)
    {
      return APIWrapper(() =>
      {
        var result = _tipService.GetItemsByPaths(GetTipExecutionContext(executionContext), dataSourceInstanceId, paths);

        // The paths are passed through unchanged. The ?. operator returns null when the inner
        // service returns null, and ToArray matches the declared array return type.
        return result?.Select(i => new DataContracts.Item(i)).ToArray();
      });
    }

    public IEnumerable<DataContracts.ItemWithPermanentId> GetItemsByPermanentIds(DataContracts.ExecutionContext executionContext, IEnumerable<string> permanentIds)
    {
      return APIWrapper(() =>
      {
        var result = _tipService.GetItemsByPermanentIds(GetTipExecutionContext(executionContext), permanentIds);

        // Returns a lazy sequence, or null when the inner result is null.
        return result?.Select(i => new DataContracts.ItemWithPermanentId(i));
      });
    }

    public IEnumerable<DataContracts.ItemWithWorkspace> GetItemsByWorkspacePaths(DataContracts.ExecutionContext executionContext, string[] fullPathToWorkspaceItem)
    {
      return APIWrapper(() =>
      {
        var result = _tipService.GetItemsByWorkspacePaths(GetTipExecutionContext(executionContext), fullPathToWorkspaceItem);

        return result?.Select(i => new DataContracts.ItemWithWorkspace(i));
      });
    }

    public IEnumerable<DataContracts.ItemIdWithPermanentId> GetPermanentIds(DataContracts.ExecutionContext executionContext, IEnumerable<DataContracts.ItemId> itemIds)
    {
      return APIWrapper(() =>
      {
        // A null itemIds becomes a null array. A null element stays a null entry, because each
        // element is converted with i?.ToTip().
        var result = _tipService.GetPermanentIds(GetTipExecutionContext(executionContext), itemIds?.Select(i => i?.ToTip()).ToArray());

        return result?.Select(i => new DataContracts.ItemIdWithPermanentId(i));
      });
    }

    public DataContracts.PropertyValues GetProperties(DataContracts.ExecutionContext executionContext, DataContracts.ItemId[] itemIds, string[] propertyDefinitionIds, DataContracts.PropertySettings settings)
    {
      // This is checked outside the wrapper, so a null argument throws directly instead of being
      // turned into a MelvitiaFault.
      Check.IsNotNull(propertyDefinitionIds, nameof(propertyDefinitionIds));

      //Translate from Pre V7 to Current property Ids
      var currentPropertyDefinitionIds = _propertiesBackwardCompatibilityPreV7.ConvertPreV7PropertyDefinitionIdsToCurrentIds(propertyDefinitionIds).ToArray();

      // The converted ids are already materialized with ToArray before the wrapper runs. A failure
      // in that translation therefore also escapes unwrapped.
      return APIWrapper(() =>
      {
        var result = _tipService.GetProperties(GetTipExecutionContext(executionContext), itemIds?.Select(i => i?.ToTip()).ToArray(), currentPropertyDefinitionIds, settings?.ToTip());

        if (result == null)
        {
          return null;
        }

        // The values returned for the current ids are converted back to the pre-V7 form, mirroring
        // the id translation done before the call.
        var preV7PropertyValues = _propertiesBackwardCompatibilityPreV7.ConvertPropertyValuesToPreV7(result);

        return new DataContracts.PropertyValues(preV7PropertyValues);
      }, null, (ex, mn) => CancellableExceptionHandler(ex, mn, new DataContracts.PropertyValues()));
    }

    public IEnumerable<DataContracts.Command> GetRootNodeCommands(DataContracts.ExecutionContext executionContext, DataContracts.CommandContext commandContext)
    {
      return APIWrapper(() =>
      {
        var result = _tipService.GetRootNodeCommands(GetTipExecutionContext(executionContext), commandContext?.ToTip());

        if (result == null)
        {
          return null;
        }

        return result.Select(c => new DataContracts.Command(c)).ToArray();
      });
    }

    public void OpenItemFromData(DataContracts.ExecutionContext executionContext, DataContracts.ExternalDataObject dataObject)
    {
      APIWrapper(() => _tipService.OpenItemFromData(GetTipExecutionContext(executionContext), dataObject?.ToTip()));
    }

    /// <summary>
    /// Uses the standard handlers, so unlike DropFilesOnContainer a cancellation here becomes a
    /// MelvitiaFault rather than an empty result.
    /// </summary>
    public DataContracts.CommandResult SyncFiles(DataContracts.ExecutionContext executionContext, IEnumerable<DataContracts.ItemId> itemIds)
    {
      return APIWrapper(() =>
      {
        var result = _tipService.SyncFiles(GetTipExecutionContext(executionContext), itemIds?.Select(i => i?.ToTip()).ToArray());

        if (result == null)
        {
          return null;
        }

        return new DataContracts.CommandResult(result);
      });
    }

    public void SyncOnNextOpen(DataContracts.ExecutionContext executionContext, DataContracts.ItemId[] itemsIdsToSync)
    {
      // A null id array is passed as null, and null elements are kept.
      APIWrapper(() => _tipService.SyncOnNextOpen(GetTipExecutionContext(executionContext), itemsIdsToSync?.Select(i => i?.ToTip()).ToArray()));
    }

    /// <summary>
    /// CallerMemberName is filled at the call site inside each public method. A failure in
    /// GetDataSources is therefore scoped as "GetDataSources", not as the name of the lambda.
    /// </summary>
    private static T APIWrapper<T>(Func<T> action, [CallerMemberName] string callerMemberName = "")
    {
      return APIWrapper(action, StandardProviderExceptionHandler<T>, StandardExceptionHandler<T>, callerMemberName);
    }

    /// <summary>
    /// The two FaultException catches must stay ahead of the ProviderException and Exception
    /// catches. FaultException derives from Exception, so reordering would send inner faults to the
    /// general handler and re-wrap them as new faults.
    /// </summary>
    private static T APIWrapper<T>(Func<T> action, Func<ProviderException, string, T> providerExceptionHandler, Func<Exception, string, T> generalExceptionHandler, [CallerMemberName] string callerMemberName = "")
    {
      if (providerExceptionHandler == null) providerExceptionHandler = StandardProviderExceptionHandler<T>;
      if (generalExceptionHandler == null) generalExceptionHandler = StandardExceptionHandler<T>;

      try
      {
        return action.Invoke();
      }
      catch (FaultException<Core.Service.MelvitiaFault> fe)
      {
        // Rebuilds the contract fault from the inner fault's detail and keeps the original reason,
        // so the client sees the same message.
        throw new FaultException<DataContracts.MelvitiaFault>(new DataContracts.MelvitiaFault(fe.Detail), fe.Reason);
      }
      catch (FaultException<Core.Service.ProviderFault> pfe)
      {
        // HelpLink is carried into the contract ProviderFault alongside the detail.
        throw new FaultException<DataContracts.ProviderFault>(new DataContracts.ProviderFault(pfe.Detail, pfe.HelpLink), pfe.Reason);
      }
      catch (ProviderException pe)
      {
        // The handler either returns a value, which becomes the method result, or throws. The
        // standard one always throws.
        return providerExceptionHandler(pe, callerMemberName);
      }
      catch (Exception ex)
      {
        return generalExceptionHandler(ex, callerMemberName);
      }
    }

    /// <summary>
    /// This is an instance method because ProcessException is one. It has no handler parameters:
    /// provider exceptions always become ProviderFaults, and other exceptions always become
    /// MelvitiaFaults.
    /// </summary>
    private void APIWrapper(Action action, [CallerMemberName] string callerMemberName = "")
    {
      try
      {
        action.Invoke();
      }
      catch (FaultException<Core.Service.MelvitiaFault> fe)
      {
        throw new FaultException<DataContracts.MelvitiaFault>(new DataContracts.MelvitiaFault(fe.Detail), fe.Reason);
      }
      catch (FaultException<Core.Service.ProviderFault> pfe)
      {
        throw new FaultException<DataContracts.ProviderFault>(new DataContracts.ProviderFault(pfe.Detail, pfe.HelpLink), pfe.Reason);
      }
      catch (ProviderException pe)
      {
        // HandleProviderExceptions returns the fault rather than throwing it, so the throw keyword
        // is needed here.
        throw HandleProviderExceptions(pe, callerMemberName);
      }
      catch (Exception ex)
      {
        // The error is posted, and possibly shown as a balloon, before the fault is thrown.
        ProcessException(ex, callerMemberName);
        throw new FaultException<DataContracts.MelvitiaFault>(MelvitiaFaultFromException(ex));
      }
    }

    /// <summary>
    /// Never returns. The generic return type exists only so the method fits the
    /// Func&lt;ProviderException, string, T&gt; parameter.
    /// </summary>
    private static T StandardProviderExceptionHandler<T>(ProviderException ex, string scope)
    {
      throw HandleProviderExceptions(ex, scope);
    }

    private static T StandardExceptionHandler<T>(Exception ex, string scope)
    {
      PostError(ex, scope);
      // The fault carries only Details, set to ex.ToString(). No reason text is passed.
      throw new FaultException<DataContracts.MelvitiaFault>(MelvitiaFaultFromException(ex));
    }

    private static void PostError(Exception ex, string scope)
    {
      MessageProcessor.PostError(null, null, ex, ExceptionPrefix + scope, Array.Empty<object>());
    }

    /// <summary>
    /// Only exceptions other than ProviderException reach this method, because ProviderException is
    /// caught first. A cancellation returns cancellationResult without posting anything. Every
    /// other exception is handled exactly as in StandardExceptionHandler.
    /// </summary>
    private static T CancellableExceptionHandler<T>(Exception ex, string scope, T cancellationResult)
    {
      if (IsOperationCanceledException(ex))
      {
        return cancellationResult;
      }

      PostError(ex, scope);
      throw new FaultException<DataContracts.MelvitiaFault>(MelvitiaFaultFromException(ex));
    }

    /// <summary>
    /// If any exception in the InnerException chain carries a non-null "DisplayError" data value,
    /// that text is shown as a tray balloon. logIt then becomes false, but the error is still
    /// posted. Example: an outer exception without data wrapping one with "DisplayError" = "Disk
    /// full" shows "Disk full" and posts with logIt false.
    /// </summary>
    private void ProcessException(Exception ex, string scope)
    {
      var logIt = true;
      var balloonText = GetExceptionDataValueAsString(ex, "DisplayError", true);

      if (balloonText != null)
      {
        TrayNotifier.ShowBalloon(balloonText, TrayNotifier.PostType.Error, int.MaxValue);
        logIt = false;
      }

      MessageProcessor.PostError(logIt, null, null, ex, ExceptionPrefix + scope, Array.Empty<object>());
    }

    /// <summary>
    /// An AggregateException counts only through its InnerException, which is the first wrapped
    /// exception, checked recursively. Example: an AggregateException wrapping an
    /// AggregateException that wraps a TaskCanceledException returns true, because
    /// TaskCanceledException derives from OperationCanceledException.
    /// </summary>
    private static bool IsOperationCanceledException(Exception ex)
    {
      if (ex is OperationCanceledException)
      {
        return true;
      }

      if (ex is AggregateException ae &&
          ae.InnerException != null &&
          IsOperationCanceledException(ae.InnerException))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Walks the InnerException chain until some exception holds a non-null value under dataKey,
    /// which is converted with ToString. A key present with a null value keeps the search going. A
    /// null exception returns null and ends the recursion. With checkDeep false, only ex itself is
    /// checked.
    /// </summary>
    private string GetExceptionDataValueAsString(Exception ex, string dataKey, bool checkDeep)
    {
      string retval = null;

      if (ex == null) return retval;

      if (ex.Data.Contains(dataKey))
      {
        var val = ex.Data[dataKey];

        if (val != null)
          retval = val.ToString();
      }

      //Recurse if necessary
      if (retval == null && checkDeep)
        retval = GetExceptionDataValueAsString(ex.InnerException, dataKey, checkDeep);

      return retval;
    }

    private static FaultException<DataContracts.ProviderFault> HandleProviderExceptions(ProviderException ex, string scope)
    {
      return HandleProviderExceptions(ex, null, scope);
    }

    /// <summary>
    /// Posting is skipped only when IsAuthenticationError and UserCancelledAuthentication are both
    /// true. A fault is returned in every case, including a cancelled login.
    /// </summary>
    private static FaultException<DataContracts.ProviderFault> HandleProviderExceptions(ProviderException ex, string errorFormatString, string scope)
    {
      //rethrow cancellations as faults
      if (!ex.IsAuthenticationError || !ex.UserCancelledAuthentication)
      {
        PostError(ex, scope);
      }

      return FaultFromProviderException(ex, errorFormatString);
    }

    /// <summary>
    /// The only caller shown passes a null errorFormatString, so the reason is normally the fault's
    /// own. When a format is given, {0} receives that reason: "Open failed: {0}" with reason
    /// "Timeout" gives "Open failed: Timeout".
    /// </summary>
    private static FaultException<DataContracts.ProviderFault> FaultFromProviderException(ProviderException ex, string errorFormatString)
    {
      var pf = ProviderFaultFromException(ex);

      var reason = pf.Reason;

      if (!string.IsNullOrEmpty(errorFormatString))
      {
        reason = string.Format(CultureInfo.CurrentCulture, errorFormatString, pf.Reason);
      }

      return new FaultException<DataContracts.ProviderFault>(pf, reason);
    }

    /// <summary>
    /// For authentication errors, both Reason and Details are replaced with the fixed
    /// authentication message, so the exception text and stack are not sent. Provider keeps
    /// ex.ProviderName.
    /// </summary>
    private static DataContracts.ProviderFault ProviderFaultFromException(ProviderException ex)
    {
      var fault = new DataContracts.ProviderFault
      {
        Details = ex.ToString(),
        Provider = ex.ProviderName,
        Reason = ex.Message
      };

      if (ex.IsAuthenticationError)
      {
        fault.Reason = MessageStrings.AuthenticationFailedErrorMessage;
        fault.Details = fault.Reason;
      }

      return fault;
    }

    private static DataContracts.MelvitiaFault MelvitiaFaultFromException(Exception ex)
    {
      return MelvitiaFaultFromException(ex, null);
    }

    /// <summary>
    /// Only Details is set. With the single-argument overload the format is null, so Details is
    /// exactly ex.ToString().
    /// </summary>
    private static DataContracts.MelvitiaFault MelvitiaFaultFromException(Exception ex, string errorFormatString)
    {
      var fault = new DataContracts.MelvitiaFault();

      if (string.IsNullOrEmpty(errorFormatString))
      {
        fault.Details = ex.ToString();
      }
      else
      {
        fault.Details = string.Format(CultureInfo.CurrentCulture, errorFormatString, ex.ToString());
      }

      return fault;
    }

    public IEnumerable<DataContracts.TranslationResult> TranslateItem(DataContracts.ExecutionContext ctx, IEnumerable<DataContracts.TranslationItem> items)
    {
      return APIWrapper(() =>
      {
        // Each translation item is dereferenced without a null check, so a null element throws,
        // and that is reported as a MelvitiaFault. The inner sequence is lazy, so items are converted
        // only when the inner service enumerates them.
        var result = _tipService.TranslateItem(GetTipExecutionContext(ctx), items?.Select(i => i.toTip()));
        // ToArray enumerates the results inside the wrapper, so a failing TranslationResult
        // conversion is reported as a fault. A null inner result is returned as null.
        return result?.Select(i => new DataContracts.TranslationResult(i)).ToArray();
      });
    }
    #endregion
  }
}
