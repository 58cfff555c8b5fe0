/*
 * Server-side Thrift handlers for ServiceContract calls: each method reads one call's argument
 * struct from iprot, awaits the matching method on _iAsync, and writes the outcome to oprot under
 * the caller's seqid. An AutomationException from the implementation is a declared error. It is
 * stored in the result struct's Ex field and sent inside a normal Reply message. Any other
 * exception is logged through _logger when one is set, or to standard error otherwise, and
 * answered with an InternalError TApplicationException in an Exception message. A
 * TTransportException is rethrown without any reply being written. The handlers share only _iAsync
 * and _logger from the enclosing processor, and each expects iprot to sit just past the message
 * header.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Thrift;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;
using Thrift.Transport;
using Microsoft.Extensions.Logging;

namespace DesktopConnector.Automation.Sdk.Proxies
{
  public partial class ServiceContract {
    public partial class AsyncProcessor : Thrift.Processor.ITAsyncProcessor
    {
      /// <summary>
      /// Handles one WaitForMoveFile call. It passes Request and Validation to the implementation
      /// and writes back one of three things: an empty reply, a reply carrying the declared
      /// AutomationException, or an InternalError application exception. The seqid is echoed in
      /// whichever header is written so the client can pair the answer with its call.
      /// </summary>
      public async Task WaitForMoveFile_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.WaitForMoveFile_args args = new InternalStructs.WaitForMoveFile_args();
        // The argument struct reads only its own fields; no message header is read here, so the
        // caller must already have consumed it.
        await args.ReadAsync(iprot,cancellationToken);
        // Reading the message end before the handler runs leaves the input protocol fully past
        // this request, whatever the handler then does.
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.WaitForMoveFile_result result = new InternalStructs.WaitForMoveFile_result();
        try {
          try {
            // This call returns nothing, so on success the result keeps Ex unset and serves as an
            // empty reply.
            await _iAsync.WaitForMoveFileAsync(args.Request, args.Validation, cancellationToken);
          } catch (AutomationException ex1) {
            // A declared AutomationException, or any subclass, is not treated as a server failure:
            // it rides back in a normal Reply for the client to raise.
            result.Ex = ex1;
          }
          // Reached both on success and after a caught AutomationException, so this path always
          // uses TMessageType.Reply.
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForMoveFile", TMessageType.Reply,seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          // Transport failures propagate unchanged and skip the message end and flush below. This
          // also covers a TTransportException thrown by the implementation itself, since the inner
          // catch only takes AutomationException.
          throw;
        }
        catch (Exception ex) {
          // Catches everything else: undeclared exceptions from the implementation, cancellation
          // raised inside it, and failures while writing the reply. The text holds only the
          // processor's type name and the exception message.
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null) 
          {
            // The exception object goes to the logger as well, so its stack trace is kept
            // alongside the message.
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            // Without a logger only the message text reaches standard error; the stack trace is
            // not printed.
            Console.Error.WriteLine( errorMessage );
          }

          // The client gets only this generic InternalError, and the exception's own message stays
          // on the server side.
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForMoveFile", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);

        }
        // Runs after either the Reply or the Exception path and closes whichever message was
        // begun.
        await oprot.WriteMessageEndAsync(cancellationToken);
        // Flushing hands the buffered message to the client; until then it may remain in the
        // transport's buffer.
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles WaitForMoveFolder with the same read, invoke, reply sequence as WaitForMoveFile,
      /// also forwarding Request and Validation and returning no value.
      /// </summary>
      public async Task WaitForMoveFolder_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.WaitForMoveFolder_args args = new InternalStructs.WaitForMoveFolder_args();
        await args.ReadAsync(iprot,cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.WaitForMoveFolder_result result = new InternalStructs.WaitForMoveFolder_result();
        try {
          try {
            // Any exception type other than AutomationException bypasses the result struct and
            // lands in the general catch below.
            await _iAsync.WaitForMoveFolderAsync(args.Request, args.Validation, cancellationToken);
          } catch (AutomationException ex2) {
            result.Ex = ex2;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForMoveFolder", TMessageType.Reply,seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex) {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null) 
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine( errorMessage );
          }

          // The header name must match the call name so the client routes this exception to the
          // right pending call.
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForMoveFolder", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);

        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles GetFeatureFlags, which takes no request fields but returns a value; that value
      /// travels back in the result's Success field.
      /// </summary>
      public async Task GetFeatureFlags_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.GetFeatureFlags_args args = new InternalStructs.GetFeatureFlags_args();
        // The argument struct is still read even though the call has no parameters, so whatever
        // the client sent for the arguments is consumed.
        await args.ReadAsync(iprot,cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.GetFeatureFlags_result result = new InternalStructs.GetFeatureFlags_result();
        try {
          try {
            // Success is assigned only when the awaited call completes. If it throws, the
            // assignment never happens.
            result.Success = await _iAsync.GetFeatureFlagsAsync(cancellationToken);
          } catch (AutomationException ex3) {
            // On this path Success has not been assigned, because the await threw before the
            // assignment ran.
            result.Ex = ex3;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("GetFeatureFlags", TMessageType.Reply,seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex) {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null) 
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine( errorMessage );
          }

          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("GetFeatureFlags", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);

        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles SetFolderMonitorEnablement. Only the Request field is forwarded, and the client
      /// gets back either an empty reply or the declared error.
      /// </summary>
      public async Task SetFolderMonitorEnablement_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.SetFolderMonitorEnablement_args args = new InternalStructs.SetFolderMonitorEnablement_args();
        await args.ReadAsync(iprot,cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.SetFolderMonitorEnablement_result result = new InternalStructs.SetFolderMonitorEnablement_result();
        try {
          try {
            // Unlike the WaitFor handlers with arguments, no Validation value is forwarded for
            // this call.
            await _iAsync.SetFolderMonitorEnablementAsync(args.Request, cancellationToken);
          } catch (AutomationException ex4) {
            result.Ex = ex4;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("SetFolderMonitorEnablement", TMessageType.Reply,seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex) {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null) 
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine( errorMessage );
          }

          // The fixed " Internal error." text, leading space included, is all a client sees for an
          // undeclared failure of this call.
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("SetFolderMonitorEnablement", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);

        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles EnsureNoJobs with the same read, invoke, reply sequence; only Request is
      /// forwarded.
      /// </summary>
      public async Task EnsureNoJobs_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.EnsureNoJobs_args args = new InternalStructs.EnsureNoJobs_args();
        await args.ReadAsync(iprot,cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.EnsureNoJobs_result result = new InternalStructs.EnsureNoJobs_result();
        try {
          try {
            // The processor's token goes straight to the implementation, so cancelling it can end
            // the handler's work early. Such a cancellation is then handled by the general catch.
            await _iAsync.EnsureNoJobsAsync(args.Request, cancellationToken);
          } catch (AutomationException ex5) {
            result.Ex = ex5;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("EnsureNoJobs", TMessageType.Reply,seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          // A bare throw keeps the original stack trace for whatever awaits this method.
          throw;
        }
        catch (Exception ex) {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null) 
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine( errorMessage );
          }

          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("EnsureNoJobs", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);

        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles ScanForLocalChanges, the second handler here that returns data. Request and
      /// Validation go in, and the returned value goes back as result.Success.
      /// </summary>
      public async Task ScanForLocalChanges_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.ScanForLocalChanges_args args = new InternalStructs.ScanForLocalChanges_args();
        await args.ReadAsync(iprot,cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.ScanForLocalChanges_result result = new InternalStructs.ScanForLocalChanges_result();
        try {
          try {
            // The returned value is stored unchanged; no check of it is made here.
            result.Success = await _iAsync.ScanForLocalChangesAsync(args.Request, args.Validation, cancellationToken);
          } catch (AutomationException ex6) {
            result.Ex = ex6;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("ScanForLocalChanges", TMessageType.Reply,seqid), cancellationToken);
          // The result struct writes its own fields after the Reply header; the message end
          // follows once the try blocks are done.
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex) {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null) 
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine( errorMessage );
          }

          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("ScanForLocalChanges", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);

        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles FixScannedLocalChanges, forwarding Request only and returning no value; the flow
      /// matches the other void handlers here.
      /// </summary>
      public async Task FixScannedLocalChanges_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.FixScannedLocalChanges_args args = new InternalStructs.FixScannedLocalChanges_args();
        await args.ReadAsync(iprot,cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.FixScannedLocalChanges_result result = new InternalStructs.FixScannedLocalChanges_result();
        try {
          try {
            // Nothing in this handler links it to ScanForLocalChanges. Any required order between
            // the two calls is left to the client and the implementation.
            await _iAsync.FixScannedLocalChangesAsync(args.Request, cancellationToken);
          } catch (AutomationException ex7) {
            result.Ex = ex7;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("FixScannedLocalChanges", TMessageType.Reply,seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex) {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null) 
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine( errorMessage );
          }

          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("FixScannedLocalChanges", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);

        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles ValidateLocalSyncStatus. Like SetFolderMonitorEnablement, it forwards Request only
      /// and writes an empty reply on success.
      /// </summary>
      public async Task ValidateLocalSyncStatus_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.ValidateLocalSyncStatus_args args = new InternalStructs.ValidateLocalSyncStatus_args();
        await args.ReadAsync(iprot,cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.ValidateLocalSyncStatus_result result = new InternalStructs.ValidateLocalSyncStatus_result();
        try {
          try {
            // For a failure to reach the client as a declared error, the implementation must throw
            // AutomationException; any other type becomes InternalError.
            await _iAsync.ValidateLocalSyncStatusAsync(args.Request, cancellationToken);
          } catch (AutomationException ex8) {
            result.Ex = ex8;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("ValidateLocalSyncStatus", TMessageType.Reply,seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex) {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          // The failure is logged before the error reply is written, so it is recorded even if
          // that write then throws.
          if (_logger != null) 
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine( errorMessage );
          }

          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("ValidateLocalSyncStatus", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);

        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles WaitForUpdateFile, forwarding Request and Validation as WaitForMoveFile and
      /// WaitForMoveFolder do.
      /// </summary>
      public async Task WaitForUpdateFile_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.WaitForUpdateFile_args args = new InternalStructs.WaitForUpdateFile_args();
        await args.ReadAsync(iprot,cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.WaitForUpdateFile_result result = new InternalStructs.WaitForUpdateFile_result();
        try {
          try {
            // No reply is written until this await completes or throws, so the client waits as
            // long as the implementation does.
            await _iAsync.WaitForUpdateFileAsync(args.Request, args.Validation, cancellationToken);
          } catch (AutomationException ex9) {
            result.Ex = ex9;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForUpdateFile", TMessageType.Reply,seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex) {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null) 
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine( errorMessage );
          }

          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForUpdateFile", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);

        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles CreateOrUpdateFileOnServer, forwarding Request only; a successful call sends an
      /// empty reply.
      /// </summary>
      public async Task CreateOrUpdateFileOnServer_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.CreateOrUpdateFileOnServer_args args = new InternalStructs.CreateOrUpdateFileOnServer_args();
        await args.ReadAsync(iprot,cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.CreateOrUpdateFileOnServer_result result = new InternalStructs.CreateOrUpdateFileOnServer_result();
        try {
          try {
            // Whatever the implementation does with the request, this handler reports only success
            // or failure, never data.
            await _iAsync.CreateOrUpdateFileOnServerAsync(args.Request, cancellationToken);
          } catch (AutomationException ex10) {
            result.Ex = ex10;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("CreateOrUpdateFileOnServer", TMessageType.Reply,seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex) {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null) 
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine( errorMessage );
          }

          // The Exception header still carries seqid, so even a failed call answers the specific
          // request that produced it.
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("CreateOrUpdateFileOnServer", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);

        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles PauseDrive, forwarding Request only and returning nothing but an empty reply or
      /// the declared error.
      /// </summary>
      public async Task PauseDrive_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.PauseDrive_args args = new InternalStructs.PauseDrive_args();
        await args.ReadAsync(iprot,cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.PauseDrive_result result = new InternalStructs.PauseDrive_result();
        try {
          try {
            // The pause itself happens entirely in the implementation; this handler only relays
            // the request and its outcome.
            await _iAsync.PauseDriveAsync(args.Request, cancellationToken);
          } catch (AutomationException ex11) {
            result.Ex = ex11;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("PauseDrive", TMessageType.Reply,seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex) {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null) 
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine( errorMessage );
          }

          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("PauseDrive", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);

        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles UnPauseDrive, the counterpart call to PauseDrive, with the identical Request-only,
      /// no-result flow.
      /// </summary>
      public async Task UnPauseDrive_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.UnPauseDrive_args args = new InternalStructs.UnPauseDrive_args();
        await args.ReadAsync(iprot,cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.UnPauseDrive_result result = new InternalStructs.UnPauseDrive_result();
        try {
          try {
            // No state is kept between PauseDrive and UnPauseDrive here; each call is relayed on
            // its own.
            await _iAsync.UnPauseDriveAsync(args.Request, cancellationToken);
          } catch (AutomationException ex12) {
            result.Ex = ex12;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("UnPauseDrive", TMessageType.Reply,seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex) {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null) 
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine( errorMessage );
          }

          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("UnPauseDrive", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);

        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles WaitForSyncChangesCalculated, which takes no request fields and returns no value;
      /// only completion or an error is reported.
      /// </summary>
      public async Task WaitForSyncChangesCalculated_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.WaitForSyncChangesCalculated_args args = new InternalStructs.WaitForSyncChangesCalculated_args();
        await args.ReadAsync(iprot,cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.WaitForSyncChangesCalculated_result result = new InternalStructs.WaitForSyncChangesCalculated_result();
        try {
          try {
            // Only the token is passed, because the argument struct carries nothing to forward.
            await _iAsync.WaitForSyncChangesCalculatedAsync(cancellationToken);
          } catch (AutomationException ex13) {
            result.Ex = ex13;
          }
          // An empty Reply here tells the client only that the awaited call finished without a
          // declared error.
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForSyncChangesCalculated", TMessageType.Reply,seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex) {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null) 
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine( errorMessage );
          }

          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForSyncChangesCalculated", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);

        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles WaitForAutomaticScans, which has the same no-argument, no-result shape as
      /// WaitForSyncChangesCalculated.
      /// </summary>
      public async Task WaitForAutomaticScans_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        InternalStructs.WaitForAutomaticScans_args args = new InternalStructs.WaitForAutomaticScans_args();
        await args.ReadAsync(iprot,cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        InternalStructs.WaitForAutomaticScans_result result = new InternalStructs.WaitForAutomaticScans_result();
        try {
          try {
            // The reply is held back until this await finishes, so the client's call blocks for
            // the whole wait.
            await _iAsync.WaitForAutomaticScansAsync(cancellationToken);
          } catch (AutomationException ex14) {
            result.Ex = ex14;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForAutomaticScans", TMessageType.Reply,seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex) {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null) 
          {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          }
          else
          {
            Console.Error.WriteLine( errorMessage );
          }

          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          // The same seqid used for a normal reply is used here, so the client sees exactly one
          // answer per request.
          await oprot.WriteMessageBeginAsync(new TMessage("WaitForAutomaticScans", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);

        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        // Once this flush returns, the call is fully answered and the protocols are ready for the
        // next message.
        await oprot.Transport.FlushAsync(cancellationToken);
      }

  }
  }

}
