/*
 * Serves one side of a Thrift RPC connection: it reads a message header, finds a handler by the
 * method name in the header, and hands it the sequence id and both protocols. Each handler reads
 * its argument struct and closes the incoming message. It then awaits the matching call on
 * `_iAsync` and writes exactly one outgoing message: a Reply, or an Exception message if the
 * handler fails. Finally it closes and flushes the output. The handlers share only `_iAsync`,
 * `_logger` and `processMap_`. `processMap_` is filled once in the constructor and only read
 * afterwards, so dispatch needs no locking as long as nothing else adds entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;
using Thrift.Transport;
using Microsoft.Extensions.Logging;

namespace DesktopConnector.Automation.Sdk.Proxies
{
  public partial class ServiceContract
  {

    /// <summary>
    /// Processor for the ServiceContract service
    /// </summary>
    public partial class AsyncProcessor : Thrift.Processor.ITAsyncProcessor
    {
      /// <summary>
      /// Maps a wire method name to its handler. Keys use the default ordinal, case-sensitive
      /// string comparison, so an incoming name must match a key exactly or it is treated as
      /// unknown. The field is protected, so a subclass could add or replace entries; that would
      /// change dispatch for every later message.
      /// </summary>
      protected Dictionary<string, ProcessFunction> processMap_ = new Dictionary<string, ProcessFunction>();

      /// <summary>
      /// `iAsync` is required because every handler forwards to it. `logger` may be null; the
      /// handlers then write failures to standard error instead.
      /// </summary>
      public AsyncProcessor(IAsync iAsync, ILogger<AsyncProcessor> logger = null)
      {
        // Fails at construction rather than on the first message, so a processor without a service
        // object can never be created.
        _iAsync = iAsync ?? throw new ArgumentNullException("iAsync");
        _logger = logger;

        // Each key must equal the name the client puts in its message header and the name the
        // handler echoes back in its reply. Assigning the same key twice would keep only the last
        // handler.
        processMap_["Initialize"] = Initialize_ProcessAsync;
        processMap_["SubscribeProject"] = SubscribeProject_ProcessAsync;
        processMap_["WaitForCreateFolder"] = WaitForCreateFolder_ProcessAsync;
        processMap_["WaitForCreateFile"] = WaitForCreateFile_ProcessAsync;
        processMap_["WaitForFileFilteredFromSync"] = WaitForFileFilteredFromSync_ProcessAsync;
        processMap_["WaitForImplicitLock"] = WaitForImplicitLock_ProcessAsync;
        processMap_["DeleteFolderFromServer"] = DeleteFolderFromServer_ProcessAsync;
        processMap_["WaitForDragDrop"] = WaitForDragDrop_ProcessAsync;
        processMap_["WaitForRenameFolder"] = WaitForRenameFolder_ProcessAsync;
        processMap_["WaitForDeleteFolder"] = WaitForDeleteFolder_ProcessAsync;
        processMap_["WaitForDeleteFile"] = WaitForDeleteFile_ProcessAsync;
        processMap_["WaitForMoveFile"] = WaitForMoveFile_ProcessAsync;
        processMap_["WaitForMoveFolder"] = WaitForMoveFolder_ProcessAsync;
        processMap_["GetFeatureFlags"] = GetFeatureFlags_ProcessAsync;
        processMap_["SetFolderMonitorEnablement"] = SetFolderMonitorEnablement_ProcessAsync;
        processMap_["EnsureNoJobs"] = EnsureNoJobs_ProcessAsync;
        processMap_["ScanForLocalChanges"] = ScanForLocalChanges_ProcessAsync;
        processMap_["FixScannedLocalChanges"] = FixScannedLocalChanges_ProcessAsync;
        processMap_["ValidateLocalSyncStatus"] = ValidateLocalSyncStatus_ProcessAsync;
        processMap_["WaitForUpdateFile"] = WaitForUpdateFile_ProcessAsync;
        processMap_["CreateOrUpdateFileOnServer"] = CreateOrUpdateFileOnServer_ProcessAsync;
        processMap_["PauseDrive"] = PauseDrive_ProcessAsync;
        processMap_["UnPauseDrive"] = UnPauseDrive_ProcessAsync;
        processMap_["WaitForSyncChangesCalculated"] = WaitForSyncChangesCalculated_ProcessAsync;
        processMap_["WaitForAutomaticScans"] = WaitForAutomaticScans_ProcessAsync;
        processMap_["VerifyAndResolveConflict"] = VerifyAndResolveConflict_ProcessAsync;
        processMap_["StartPerformanceTrace"] = StartPerformanceTrace_ProcessAsync;
        processMap_["EndPerformanceTrace"] = EndPerformanceTrace_ProcessAsync;
        processMap_["WaitForFileDehydrated"] = WaitForFileDehydrated_ProcessAsync;
      }

      /// <summary>
      /// Convenience overload for callers without cancellation; it behaves exactly like the
      /// three-argument form with a token that never fires.
      /// </summary>
      public async Task<bool> ProcessAsync(TProtocol iprot, TProtocol oprot)
      {
        return await ProcessAsync(iprot, oprot, CancellationToken.None);
      }

      /// <summary>
      /// Handles exactly one request per call. It returns true once a reply or an unknown-method
      /// error has been written, and false only when an IOException escapes from reading, dispatch
      /// or writing. Any other exception from a handler or from the protocol propagates to the
      /// caller.
      /// </summary>
      public async Task<bool> ProcessAsync(TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        try
        {
          // Only the message header is read here. The argument struct and the message end are left
          // for the chosen handler, so the handler must consume them itself.
          TMessage msg = await iprot.ReadMessageBeginAsync(cancellationToken);

          ProcessFunction fn;
          // TryGetValue leaves `fn` null when the name is not registered; the null check below
          // relies on that.
          processMap_.TryGetValue(msg.Name, out fn);

          if (fn == null)
          {
            // The unread argument struct must still be consumed, so the input is positioned at the
            // next message. For example, a request named "Foo" with seqid 7 has its struct
            // skipped. The client then gets an Exception message named "Foo" with seqid 7,
            // carrying UnknownMethod and "Invalid method name: 'Foo'".
            await TProtocolUtil.SkipAsync(iprot, TType.Struct, cancellationToken);
            await iprot.ReadMessageEndAsync(cancellationToken);
            TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.UnknownMethod, "Invalid method name: '" + msg.Name + "'");
            // The reply reuses the request's name and sequence id so the client can match it to
            // the call it is waiting on.
            await oprot.WriteMessageBeginAsync(new TMessage(msg.Name, TMessageType.Exception, msg.SeqID), cancellationToken);
            await x.WriteAsync(oprot, cancellationToken);
            await oprot.WriteMessageEndAsync(cancellationToken);
            await oprot.Transport.FlushAsync(cancellationToken);
            return true;
          }

          // From here on the handler owns the rest of the exchange: reading arguments, ending the
          // input message, writing, and flushing.
          await fn(msg.SeqID, iprot, oprot, cancellationToken);

        }
        catch (IOException)
        {
          // An I/O failure is reported as false rather than thrown, so the caller can tell a
          // broken stream apart from a processed message.
          return false;
        }

        return true;
      }

      /// <summary>
      /// The simplest handler shape: the call takes no request data and declares no service
      /// exception. Any failure from InitializeAsync therefore takes the internal-error path, and
      /// on success the reply carries an empty result struct.
      /// </summary>
      public async Task Initialize_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.Initialize_args args = new InternalStructs.Initialize_args();
        // The argument struct must be read even when it carries nothing useful, and before
        // ReadMessageEndAsync, so the input stream stays in step with the message framing.
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        // The result object is created before the call so every path writes the same struct type.
        // On success no field is set, which tells the client the call completed normally.
        InternalStructs.Initialize_result result = new InternalStructs.Initialize_result();
        try
        {
          await _iAsync.InitializeAsync(cancellationToken);
          // The reply header is written only after the service call returns. A failure inside
          // InitializeAsync therefore reaches the catch below before any reply bytes exist.
          await oprot.WriteMessageBeginAsync(new TMessage("Initialize", TMessageType.Reply, seqid), cancellationToken); 
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          // Transport failures are rethrown unchanged, because the output channel is unusable and
          // writing an error reply over it would fail too.
          throw;
        }
        catch (Exception ex)
        {
          // Every other exception is turned into a log entry plus a generic error reply. The text
          // combines the processor's full type name with the exception message, for example "Error
          // occurred in <type>: boom".
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null)
          {
            // The exception object is passed to the logger separately, so a structured logger can
            // record the stack trace that the plain message string lacks.
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            // Without a logger, only the message text reaches standard error and the stack trace
            // is not printed.
            Console.Error.WriteLine(errorMessage);
          }

          // The client sees only InternalError with a fixed message; the original exception text
          // stays on this side.
          TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("Initialize", TMessageType.Exception, seqid), cancellationToken); 
          await x.WriteAsync(oprot, cancellationToken);
        }

        // These two steps run after both the Reply path and the Exception path. Each exchange thus
        // ends with a closed message, and the written bytes are pushed out before the next request
        // is read.
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Unlike Initialize, this call declares AutomationException. That exception is returned to
      /// the client inside a normal Reply, and only other failures become an InternalError
      /// Exception message.
      /// </summary>
      public async Task SubscribeProject_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.SubscribeProject_args args = new InternalStructs.SubscribeProject_args();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.SubscribeProject_result result = new InternalStructs.SubscribeProject_result();
        try
        {
          try
          {
            // Both the request and the validation fields of the argument struct are forwarded;
            // whatever they hold after reading is passed as is.
            await _iAsync.SubscribeProjectAsync(args.Request, args.Validation, cancellationToken);
          }
          catch (AutomationException ex)
          {
            // Storing the exception in `result.Ex` instead of rethrowing keeps the message type as
            // Reply. The client then deserializes it as the declared service error rather than a
            // transport-level application error.
            result.Ex = ex;
          }
          // This header is written whether the call succeeded or set `result.Ex`, so one write
          // sequence serves both outcomes.
          await oprot.WriteMessageBeginAsync(new TMessage("SubscribeProject", TMessageType.Reply, seqid), cancellationToken); 
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          // Reached only for exceptions other than AutomationException and TTransportException,
          // including failures while writing the reply itself.
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null)
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine(errorMessage);
          }

          TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("SubscribeProject", TMessageType.Exception, seqid), cancellationToken); 
          await x.WriteAsync(oprot, cancellationToken);
        }

        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Follows the SubscribeProject pattern with a single Request argument: AutomationException
      /// is returned in the Reply, and anything else is reported as InternalError.
      /// </summary>
      public async Task WaitForCreateFolder_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.WaitForCreateFolder_args args = new InternalStructs.WaitForCreateFolder_args();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.WaitForCreateFolder_result result = new InternalStructs.WaitForCreateFolder_result();
        try
        {
          try
          {
            // Only `args.Request` is forwarded together with the token; the handler does not
            // inspect it.
            await _iAsync.WaitForCreateFolderAsync(args.Request, cancellationToken);
          }
          catch (AutomationException ex)
          {
            // A declared service failure leaves the reply well formed; the client receives it in
            // the result's exception field.
            result.Ex = ex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForCreateFolder", TMessageType.Reply, seqid), cancellationToken); 
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          // Unexpected exceptions are logged here with the processor's type name, while the client
          // gets only the generic internal-error reply.
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null)
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine(errorMessage);
          }

          TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForCreateFolder", TMessageType.Exception, seqid), cancellationToken); 
          await x.WriteAsync(oprot, cancellationToken);
        }

        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Same read, call, reply and flush sequence as the folder variant; only the argument and
      /// result struct types and the service method differ.
      /// </summary>
      public async Task WaitForCreateFile_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.WaitForCreateFile_args args = new InternalStructs.WaitForCreateFile_args();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.WaitForCreateFile_result result = new InternalStructs.WaitForCreateFile_result();
        try
        {
          try
          {
            // The cancellation token is passed through, so a cancelled call surfaces as an
            // exception handled by the catch blocks below.
            await _iAsync.WaitForCreateFileAsync(args.Request, cancellationToken);
          }
          catch (AutomationException ex)
          {
            // Captured as a declared error so it travels inside a normal Reply instead of ending
            // the handler.
            result.Ex = ex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForCreateFile", TMessageType.Reply, seqid), cancellationToken); 
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null)
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine(errorMessage);
          }

          TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForCreateFile", TMessageType.Exception, seqid), cancellationToken); 
          await x.WriteAsync(oprot, cancellationToken);
        }

        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Uses the same two-level error handling: the inner catch turns declared service errors into
      /// result data, and the outer catch turns everything else into an Exception message.
      /// </summary>
      public async Task WaitForFileFilteredFromSync_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.WaitForFileFilteredFromSync_args args = new InternalStructs.WaitForFileFilteredFromSync_args();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.WaitForFileFilteredFromSync_result result = new InternalStructs.WaitForFileFilteredFromSync_result();
        try
        {
          try
          {
            // Only the request field is forwarded to the service.
            await _iAsync.WaitForFileFilteredFromSyncAsync(args.Request, cancellationToken);
          }
          catch (AutomationException ex)
          {
            result.Ex = ex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForFileFilteredFromSync", TMessageType.Reply, seqid), cancellationToken); 
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null)
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine(errorMessage);
          }

          TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForFileFilteredFromSync", TMessageType.Exception, seqid), cancellationToken); 
          await x.WriteAsync(oprot, cancellationToken);
        }

        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Same structure as the other single-request handlers; the name written in both reply
      /// headers must match its `processMap_` key.
      /// </summary>
      public async Task WaitForImplicitLock_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.WaitForImplicitLock_args args = new InternalStructs.WaitForImplicitLock_args();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.WaitForImplicitLock_result result = new InternalStructs.WaitForImplicitLock_result();
        try
        {
          try
          {
            // Awaited to completion before any reply bytes are written, so the reply reflects the
            // final outcome of the call.
            await _iAsync.WaitForImplicitLockAsync(args.Request, cancellationToken);
          }
          catch (AutomationException ex)
          {
            result.Ex = ex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForImplicitLock", TMessageType.Reply, seqid), cancellationToken); 
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null)
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine(errorMessage);
          }

          TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForImplicitLock", TMessageType.Exception, seqid), cancellationToken); 
          await x.WriteAsync(oprot, cancellationToken);
        }

        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Forwards a single request to DeleteFolderFromServerAsync; a declared AutomationException
      /// becomes part of the Reply, and anything else becomes InternalError.
      /// </summary>
      public async Task DeleteFolderFromServer_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.DeleteFolderFromServer_args args = new InternalStructs.DeleteFolderFromServer_args();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.DeleteFolderFromServer_result result = new InternalStructs.DeleteFolderFromServer_result();
        try
        {
          try
          {
            // The request read from the argument struct is passed through unchanged together with
            // the cancellation token.
            await _iAsync.DeleteFolderFromServerAsync(args.Request, cancellationToken);
          }
          catch (AutomationException ex)
          {
            result.Ex = ex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("DeleteFolderFromServer", TMessageType.Reply, seqid), cancellationToken); 
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null)
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine(errorMessage);
          }

          TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("DeleteFolderFromServer", TMessageType.Exception, seqid), cancellationToken); 
          await x.WriteAsync(oprot, cancellationToken);
        }

        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Same handler shape: read the arguments, end the input, call the service, then write a
      /// Reply or an Exception and flush.
      /// </summary>
      public async Task WaitForDragDrop_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.WaitForDragDrop_args args = new InternalStructs.WaitForDragDrop_args();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.WaitForDragDrop_result result = new InternalStructs.WaitForDragDrop_result();
        try
        {
          try
          {
            // Only the Request field of the drag-and-drop arguments is used.
            await _iAsync.WaitForDragDropAsync(args.Request, cancellationToken);
          }
          catch (AutomationException ex)
          {
            result.Ex = ex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForDragDrop", TMessageType.Reply, seqid), cancellationToken); 
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null)
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine(errorMessage);
          }

          TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForDragDrop", TMessageType.Exception, seqid), cancellationToken); 
          await x.WriteAsync(oprot, cancellationToken);
        }

        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Identical flow to the other single-request handlers, bound to WaitForRenameFolderAsync.
      /// </summary>
      public async Task WaitForRenameFolder_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.WaitForRenameFolder_args args = new InternalStructs.WaitForRenameFolder_args();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.WaitForRenameFolder_result result = new InternalStructs.WaitForRenameFolder_result();
        try
        {
          try
          {
            await _iAsync.WaitForRenameFolderAsync(args.Request, cancellationToken);
          }
          catch (AutomationException ex)
          {
            // The client distinguishes this case from success by the exception field being set in
            // the returned result.
            result.Ex = ex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForRenameFolder", TMessageType.Reply, seqid), cancellationToken); 
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null)
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine(errorMessage);
          }

          TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForRenameFolder", TMessageType.Exception, seqid), cancellationToken); 
          await x.WriteAsync(oprot, cancellationToken);
        }

        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Same sequence as the rename handler, forwarding to WaitForDeleteFolderAsync.
      /// </summary>
      public async Task WaitForDeleteFolder_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.WaitForDeleteFolder_args args = new InternalStructs.WaitForDeleteFolder_args();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.WaitForDeleteFolder_result result = new InternalStructs.WaitForDeleteFolder_result();
        try
        {
          try
          {
            // The handler adds no checks of its own; any validation of the request happens inside
            // the service call.
            await _iAsync.WaitForDeleteFolderAsync(args.Request, cancellationToken);
          }
          catch (AutomationException ex)
          {
            result.Ex = ex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForDeleteFolder", TMessageType.Reply, seqid), cancellationToken); 
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null)
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine(errorMessage);
          }

          TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForDeleteFolder", TMessageType.Exception, seqid), cancellationToken); 
          await x.WriteAsync(oprot, cancellationToken);
        }

        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Like SubscribeProject, this handler forwards both the request and the validation field.
      /// The error handling is the same as in every other handler.
      /// </summary>
      public async Task WaitForDeleteFile_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.WaitForDeleteFile_args args = new InternalStructs.WaitForDeleteFile_args();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.WaitForDeleteFile_result result = new InternalStructs.WaitForDeleteFile_result();
        try
        {
          try
          {
            // Argument order matters: the request goes first, then validation, then the token,
            // matching the service method's parameters.
            await _iAsync.WaitForDeleteFileAsync(args.Request, args.Validation, cancellationToken);
          }
          catch (AutomationException ex)
          {
            // The declared exception is returned inside the Reply, so the client sees a completed
            // call carrying an error.
            result.Ex = ex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForDeleteFile", TMessageType.Reply, seqid), cancellationToken); 
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null)
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine(errorMessage);
          }

          TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForDeleteFile", TMessageType.Exception, seqid), cancellationToken); 
          await x.WriteAsync(oprot, cancellationToken);
        }

        // Ending and flushing here closes the exchange for both outcomes, so the next ProcessAsync
        // call starts on a clean message boundary.
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }
    }
  }
}
