/*
 * Serves four remote calls over Thrift and defines the argument and result structs that carry
 * calls on the wire. Each _ProcessAsync handler reads its args struct and the message end from
 * iprot, awaits the matching method on _iAsync, and writes a Reply message with the same seqid to
 * oprot. An AutomationException from the call is stored in the result's Ex field instead of being
 * thrown. Any other exception except a transport failure is logged and answered with a
 * TApplicationException message of type Exception, while a TTransportException propagates with no
 * reply. The structs read fields until a Stop marker, dispatching on field ID and wire type, and
 * write only fields whose isset flag is raised and whose value is non-null; the property setters
 * raise those flags, and ReadAsync assigns through them.
 */
#pragma warning disable
#pragma warning restore
#pragma warning disable
using Microsoft.Extensions.Logging;
using Thrift.Protocol;

namespace DesktopConnector.Automation.Sdk.Proxies
{
  public partial class ServiceContract
  {
    public partial class AsyncProcessor : Thrift.Processor.ITAsyncProcessor
    {
      /// <summary>
      /// Handles one VerifyAndResolveConflict call. Only the args struct body and the message end
      /// are read here, so the message header must already have been consumed from iprot before
      /// this is called. The seqid is written back unchanged in whichever reply is sent, which lets
      /// the caller pair the reply with its request.
      /// </summary>
      public async global::System.Threading.Tasks.Task VerifyAndResolveConflict_ProcessAsync(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, global::System.Threading.CancellationToken cancellationToken)
      {
        var args = new global::DesktopConnector.Automation.Sdk.Proxies.ServiceContract.InternalStructs.VerifyAndResolveConflict_args();
        // Fills args from the wire; if field 1 is missing or has the wrong type, args.Request
        // stays null and is passed on as null.
        await args.ReadAsync(iprot, cancellationToken);
        // The message end is consumed before the service call so the input is positioned at the
        // next message, whatever the call does.
        await iprot.ReadMessageEndAsync(cancellationToken);
        // Created outside the inner try so the catch below can fill it; on success it stays empty
        // and serializes as just a Stop marker.
        var result = new global::DesktopConnector.Automation.Sdk.Proxies.ServiceContract.InternalStructs.VerifyAndResolveConflict_result();
        try
        {
          try
          {
            // Completes with no value, so only the exception field of the result can carry
            // information back.
            await _iAsync.VerifyAndResolveConflictAsync(args.Request, cancellationToken);
          }
          catch (global::DesktopConnector.Automation.Sdk.Proxies.AutomationException ex)
          {
            // The declared exception becomes field 1 of the result, and the reply is still an
            // ordinary Reply message rather than an Exception message.
            result.Ex = ex;
          }

          // Reached both after success and after a caught AutomationException; the two cases
          // differ only in whether result.Ex is written.
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("VerifyAndResolveConflict", Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (Thrift.Transport.TTransportException)
        {
          // A transport failure is rethrown without any reply, which also skips the
          // WriteMessageEnd and flush at the end of the method.
          throw;
        }
        catch (global::System.Exception ex)
        {
          // Catches every other failure, whether from the service call or from writing the reply;
          // the text uses the processor's runtime type name and the exception message.
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null) {
            // This overload takes a message template plus arguments, so ex is rendered into the
            // {Exception} placeholder rather than attached as the entry's exception object.
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          } else {
            // Used only when no logger was supplied, so the failure is still reported somewhere.
            System.Console.Error.WriteLine(errorMessage);
          }

          // The client receives only this fixed text with type InternalError; ex.Message stays in
          // the server log.
          var tAppEx = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
          // Sent with the Exception message type and the same seqid, so the client raises a
          // TApplicationException instead of reading a result struct.
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("VerifyAndResolveConflict", Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await tAppEx.WriteAsync(oprot, cancellationToken);
        }

        // Shared by the Reply and Exception paths; the flush pushes the completed message to the
        // transport.
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Same read, invoke, reply sequence as VerifyAndResolveConflict_ProcessAsync, but for
      /// StartPerformanceTrace.
      /// </summary>
      public async global::System.Threading.Tasks.Task StartPerformanceTrace_ProcessAsync(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, global::System.Threading.CancellationToken cancellationToken)
      {
        var args = new global::DesktopConnector.Automation.Sdk.Proxies.ServiceContract.InternalStructs.StartPerformanceTrace_args();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        var result = new global::DesktopConnector.Automation.Sdk.Proxies.ServiceContract.InternalStructs.StartPerformanceTrace_result();
        try
        {
          try
          {
            // Passes args.TestName, which is null if field 1 was absent or not of the expected
            // type.
            await _iAsync.StartPerformanceTraceAsync(args.TestName, cancellationToken);
          }
          catch (global::DesktopConnector.Automation.Sdk.Proxies.AutomationException ex)
          {
            // Becomes field 1 of the StartPerformanceTrace result and is sent inside a normal
            // Reply.
            result.Ex = ex;
          }

          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("StartPerformanceTrace", Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (Thrift.Transport.TTransportException)
        {
          throw;
        }
        catch (global::System.Exception ex)
        {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null) {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          } else {
            System.Console.Error.WriteLine(errorMessage);
          }

          // Same fixed InternalError reply as the other handlers; only the method name in the
          // header differs.
          var tAppEx = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("StartPerformanceTrace", Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await tAppEx.WriteAsync(oprot, cancellationToken);
        }

        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Same sequence again for EndPerformanceTrace; the method name written in both reply headers
      /// must match the name the caller used.
      /// </summary>
      public async global::System.Threading.Tasks.Task EndPerformanceTrace_ProcessAsync(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, global::System.Threading.CancellationToken cancellationToken)
      {
        var args = new global::DesktopConnector.Automation.Sdk.Proxies.ServiceContract.InternalStructs.EndPerformanceTrace_args();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        var result = new global::DesktopConnector.Automation.Sdk.Proxies.ServiceContract.InternalStructs.EndPerformanceTrace_result();
        try
        {
          try
          {
            // Receives the same kind of argument as StartPerformanceTrace, read from field 1 of
            // EndPerformanceTrace_args.
            await _iAsync.EndPerformanceTraceAsync(args.TestName, cancellationToken);
          }
          catch (global::DesktopConnector.Automation.Sdk.Proxies.AutomationException ex)
          {
            result.Ex = ex;
          }

          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("EndPerformanceTrace", Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (Thrift.Transport.TTransportException)
        {
          throw;
        }
        catch (global::System.Exception ex)
        {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null) {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          } else {
            System.Console.Error.WriteLine(errorMessage);
          }

          var tAppEx = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("EndPerformanceTrace", Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await tAppEx.WriteAsync(oprot, cancellationToken);
        }

        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Same sequence for WaitForFileDehydrated, whose single argument is a request struct.
      /// </summary>
      public async global::System.Threading.Tasks.Task WaitForFileDehydrated_ProcessAsync(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, global::System.Threading.CancellationToken cancellationToken)
      {
        var args = new global::DesktopConnector.Automation.Sdk.Proxies.ServiceContract.InternalStructs.WaitForFileDehydrated_args();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        var result = new global::DesktopConnector.Automation.Sdk.Proxies.ServiceContract.InternalStructs.WaitForFileDehydrated_result();
        try
        {
          try
          {
            // args.Request is passed as read, including null when the request field was not
            // present.
            await _iAsync.WaitForFileDehydratedAsync(args.Request, cancellationToken);
          }
          catch (global::DesktopConnector.Automation.Sdk.Proxies.AutomationException ex)
          {
            // A declared AutomationException is returned to the caller through the result struct
            // rather than through the Exception message path.
            result.Ex = ex;
          }

          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("WaitForFileDehydrated", Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (Thrift.Transport.TTransportException)
        {
          throw;
        }
        catch (global::System.Exception ex)
        {
          var errorMessage = $"Error occurred in {GetType().FullName}: {ex.Message}";
          if (_logger != null) {
            _logger.LogError("{Exception}, {Message}", ex, errorMessage);
          } else {
            System.Console.Error.WriteLine(errorMessage);
          }

          var tAppEx = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("WaitForFileDehydrated", Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await tAppEx.WriteAsync(oprot, cancellationToken);
        }

        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Each _ProcessAsync method above matches this signature, so any of them can be referenced
      /// through a ProcessFunction value.
      /// </summary>
      protected delegate global::System.Threading.Tasks.Task ProcessFunction(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, global::System.Threading.CancellationToken cancellationToken);
    }

    // HELPER FUNCTIONS AND STRUCTURES

    public partial class InternalStructs
    {
      /// <summary>
      /// No state to set up; the nested types hold all the data.
      /// </summary>
      public InternalStructs()
      {
      }

      /// <summary>
      /// Argument struct for a call that takes no parameters; on the wire it is an empty struct,
      /// just a Stop marker.
      /// </summary>
      public class Initialize_args : Thrift.Protocol.TBase, Thrift.Protocol.TUnionBase
      {

        public Initialize_args()
        {
        }

        /// <summary>
        /// Any field that arrives is skipped, because this struct declares none; the loop still has
        /// to consume each one to reach the Stop marker.
        /// </summary>
        public async global::System.Threading.Tasks.Task ReadAsync(Thrift.Protocol.TProtocol iprot, global::System.Threading.CancellationToken cancellationToken)
        {
          // Raises the protocol's nesting counter for the duration of the read; the finally block
          // lowers it again even if reading throws.
          iprot.IncrementRecursionDepth();
          try
          {
            await iprot.ReadStructBeginAsync(cancellationToken);
            while (true)
            {
              var field = await iprot.ReadFieldBeginAsync(cancellationToken);
              if (field.Type == Thrift.Protocol.Entities.TType.Stop) { 
                break;
              }
              var fieldId = field.ID;
              // The wire type tells SkipAsync how many bytes or nested items to consume, so
              // unknown content of any shape is passed over.
              await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);

              await iprot.ReadFieldEndAsync(cancellationToken);
            }
            await iprot.ReadStructEndAsync(cancellationToken);
          }
          finally
          {
            iprot.DecrementRecursionDepth();
          }
        }

        public async global::System.Threading.Tasks.Task WriteAsync(Thrift.Protocol.TProtocol oprot, global::System.Threading.CancellationToken cancellationToken)
        {
          oprot.IncrementRecursionDepth();
          try
          {
            var struc = new Thrift.Protocol.Entities.TStruct("Initialize_args");
            await oprot.WriteStructBeginAsync(struc, cancellationToken);
            // With no fields, the struct body is only the Stop marker.
            await oprot.WriteFieldStopAsync(cancellationToken);
            await oprot.WriteStructEndAsync(cancellationToken);
          }
          finally
          {
            oprot.DecrementRecursionDepth();
          }
        }

        /// <summary>
        /// Any two instances are equal, since there are no fields to compare; null or any other
        /// type gives false.
        /// </summary>
        public override bool Equals(object that)
        {
          var other = that as global::DesktopConnector.Automation.Sdk.Proxies.ServiceContract.InternalStructs.Initialize_args;
          if (other == null) return false;
          return true;
        }

        public override int GetHashCode() {
          // A constant hash keeps GetHashCode consistent with an Equals that treats all instances
          // as equal.
          var hashcode = 157;
          return hashcode;
        }

        public override string ToString()
        {
          // Always produces "Initialize_args()".
          var sb = new global::System.Text.StringBuilder("Initialize_args(");
          sb.Append(")");
          return sb.ToString();
        }
      }


      /// <summary>
      /// Result struct with no fields at all, not even an exception field, so its reply carries no
      /// data.
      /// </summary>
      public class Initialize_result : Thrift.Protocol.TBase, Thrift.Protocol.TUnionBase
      {

        public Initialize_result()
        {
        }

        /// <summary>
        /// Same skip-everything read as Initialize_args: every field is consumed and dropped until
        /// Stop.
        /// </summary>
        public async global::System.Threading.Tasks.Task ReadAsync(Thrift.Protocol.TProtocol iprot, global::System.Threading.CancellationToken cancellationToken)
        {
          iprot.IncrementRecursionDepth();
          try
          {
            await iprot.ReadStructBeginAsync(cancellationToken);
            while (true)
            {
              var field = await iprot.ReadFieldBeginAsync(cancellationToken);
              if (field.Type == Thrift.Protocol.Entities.TType.Stop) { 
                break;
              }
              var fieldId = field.ID;
              await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);

              await iprot.ReadFieldEndAsync(cancellationToken);
            }
            await iprot.ReadStructEndAsync(cancellationToken);
          }
          finally
          {
            iprot.DecrementRecursionDepth();
          }
        }

        public async global::System.Threading.Tasks.Task WriteAsync(Thrift.Protocol.TProtocol oprot, global::System.Threading.CancellationToken cancellationToken)
        {
          oprot.IncrementRecursionDepth();
          try
          {
            var struc = new Thrift.Protocol.Entities.TStruct("Initialize_result");
            await oprot.WriteStructBeginAsync(struc, cancellationToken);
            // Written as an empty struct, a lone Stop marker.
            await oprot.WriteFieldStopAsync(cancellationToken);
            await oprot.WriteStructEndAsync(cancellationToken);
          }
          finally
          {
            oprot.DecrementRecursionDepth();
          }
        }

        /// <summary>
        /// All instances compare equal; only the type check can make this false.
        /// </summary>
        public override bool Equals(object that)
        {
          var other = that as global::DesktopConnector.Automation.Sdk.Proxies.ServiceContract.InternalStructs.Initialize_result;
          if (other == null) return false;
          return true;
        }

        public override int GetHashCode() {
          var hashcode = 157;
          return hashcode;
        }

        public override string ToString()
        {
          var sb = new global::System.Text.StringBuilder("Initialize_result(");
          sb.Append(")");
          return sb.ToString();
        }
      }


      /// <summary>
      /// Carries two optional struct fields: request with ID 1 and validation with ID 2.
      /// </summary>
      public class SubscribeProject_args : Thrift.Protocol.TBase, Thrift.Protocol.TUnionBase
      {
        /// <summary>
        /// Backing fields are reached through the properties below so that each assignment also
        /// raises its isset flag.
        /// </summary>
        private global::DesktopConnector.Automation.Sdk.Proxies.SubscribeProjectRequest? _request;
        private global::DesktopConnector.Automation.Sdk.Proxies.SubscribeProjectValidation? _validation;
        /// <summary>
        /// Records which fields were assigned; WriteAsync, Equals, GetHashCode and ToString all
        /// consult it.
        /// </summary>
        public Isset __isset;
        public struct Isset
        {
          public bool request;
          public bool validation;
        }

        public global::DesktopConnector.Automation.Sdk.Proxies.SubscribeProjectRequest? Request
        {
          get
          {
            return _request;
          }
          set
          {
            // The flag is raised even when null is assigned, so "set to null" and "never set" are
            // different states for Equals.
            __isset.request = true;
            this._request = value;
          }
        }

        public global::DesktopConnector.Automation.Sdk.Proxies.SubscribeProjectValidation? Validation
        {
          get
          {
            return _validation;
          }
          set
          {
            __isset.validation = true;
            this._validation = value;
          }
        }

        public SubscribeProject_args()
        {
        }

        /// <summary>
        /// Fields may arrive in any order; a repeated ID replaces the earlier value because each
        /// match assigns a new object.
        /// </summary>
        public async global::System.Threading.Tasks.Task ReadAsync(Thrift.Protocol.TProtocol iprot, global::System.Threading.CancellationToken cancellationToken)
        {
          iprot.IncrementRecursionDepth();
          try
          {
            await iprot.ReadStructBeginAsync(cancellationToken);
            while (true)
            {
              var field = await iprot.ReadFieldBeginAsync(cancellationToken);
              if (field.Type == Thrift.Protocol.Entities.TType.Stop) { 
                break;
              }

              // A known ID whose wire type is not Struct is skipped and leaves that property unset
              // rather than failing the read.
              switch (field.ID)
              {
                case 1:
                  if (field.Type == Thrift.Protocol.Entities.TType.Struct)
                  {
                    // Assigned through the property before reading, so the isset flag is raised
                    // even if the nested read then throws.
                    Request = new global::DesktopConnector.Automation.Sdk.Proxies.SubscribeProjectRequest();
                    await Request.ReadAsync(iprot, cancellationToken);
                  }
                  else
                  {
                    await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                  }
                  break;
                case 2:
                  if (field.Type == Thrift.Protocol.Entities.TType.Struct)
                  {
                    Validation = new global::DesktopConnector.Automation.Sdk.Proxies.SubscribeProjectValidation();
                    await Validation.ReadAsync(iprot, cancellationToken);
                  }
                  else
                  {
                    await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                  }
                  break;
                // Unknown IDs are skipped, so a sender may include fields this struct does not
                // declare.
                default: 
                  await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                  break;
              }

              await iprot.ReadFieldEndAsync(cancellationToken);
            }

            await iprot.ReadStructEndAsync(cancellationToken);
          }
          finally
          {
            iprot.DecrementRecursionDepth();
          }
        }

        public async global::System.Threading.Tasks.Task WriteAsync(Thrift.Protocol.TProtocol oprot, global::System.Threading.CancellationToken cancellationToken)
        {
          oprot.IncrementRecursionDepth();
          try
          {
            var struc = new Thrift.Protocol.Entities.TStruct("SubscribeProject_args");
            await oprot.WriteStructBeginAsync(struc, cancellationToken);
            var field = new Thrift.Protocol.Entities.TField();
            // Both checks are needed: a flagged null is not written, and neither is an unflagged
            // value.
            if (Request != null && __isset.request)
            {
              field.Name = "request";
              field.Type = Thrift.Protocol.Entities.TType.Struct;
              // The ID must match the case numbers in ReadAsync; the name is not used for matching
              // when reading.
              field.ID = 1;
              await oprot.WriteFieldBeginAsync(field, cancellationToken);
              await Request.WriteAsync(oprot, cancellationToken);
              await oprot.WriteFieldEndAsync(cancellationToken);
            }
            if (Validation != null && __isset.validation)
            {
              field.Name = "validation";
              field.Type = Thrift.Protocol.Entities.TType.Struct;
              field.ID = 2;
              await oprot.WriteFieldBeginAsync(field, cancellationToken);
              await Validation.WriteAsync(oprot, cancellationToken);
              await oprot.WriteFieldEndAsync(cancellationToken);
            }
            // The Stop marker ends the struct; without it the reader's field loop would not
            // terminate.
            await oprot.WriteFieldStopAsync(cancellationToken);
            await oprot.WriteStructEndAsync(cancellationToken);
          }
          finally
          {
            oprot.DecrementRecursionDepth();
          }
        }

        public override bool Equals(object that)
        {
          var other = that as global::DesktopConnector.Automation.Sdk.Proxies.ServiceContract.InternalStructs.SubscribeProject_args;
          if (other == null) return false;
          if (ReferenceEquals(this, other)) return true;
          // Isset flags must match first, and values are compared only when set. Example:
          // a.Request set to null and b.Request never assigned are unequal, although WriteAsync
          // writes identical bytes for both.
          return ((__isset.request == other.__isset.request) && ((!__isset.request) || (global::System.Object.Equals(Request, other.Request))))
            && ((__isset.validation == other.__isset.validation) && ((!__isset.validation) || (global::System.Object.Equals(Validation, other.Validation))));
        }

        public override int GetHashCode() {
          // Starts at 157 and folds in each present field as hash times 397 plus field hash.
          // Example with only Request set and hashing to h: 157 * 397 + h = 62329 + h.
          var hashcode = 157;
          // Overflow wraps instead of throwing, which the repeated multiplication can cause.
          unchecked {
            if (Request != null && __isset.request)
              hashcode = (hashcode * 397) + Request.GetHashCode();
            // A flagged null is skipped here, so it hashes the same as an unset field, which stays
            // consistent with Equals because equal objects still get equal hashes.
            if (Validation != null && __isset.validation)
              hashcode = (hashcode * 397) + Validation.GetHashCode();
          }
          return hashcode;
        }

        public override string ToString()
        {
          var sb = new global::System.Text.StringBuilder("SubscribeProject_args(");
          // Counts appended fields so ", " goes only before the second and later ones; with both
          // set the text reads "SubscribeProject_args(Request: ..., Validation: ...)".
          int fieldCount = 0;
          if (Request != null && __isset.request)
          {
            if(0 < fieldCount++) { sb.Append(", "); }
            sb.Append("Request: ");
            Request.ToString(sb);
          }
          if (Validation != null && __isset.validation)
          {
            if(0 < fieldCount++) { sb.Append(", "); }
            sb.Append("Validation: ");
            Validation.ToString(sb);
          }
          sb.Append(")");
          return sb.ToString();
        }
      }


      /// <summary>
      /// Carries the declared AutomationException as optional field 1; when it is unset the result
      /// encodes success.
      /// </summary>
      public class SubscribeProject_result : Thrift.Protocol.TBase, Thrift.Protocol.TUnionBase
      {
        private global::DesktopConnector.Automation.Sdk.Proxies.AutomationException? _ex;
        public Isset __isset;
        public struct Isset
        {
          public bool ex;
        }

        public global::DesktopConnector.Automation.Sdk.Proxies.AutomationException? Ex
        {
          get
          {
            return _ex;
          }
          set
          {
            // Raised by any assignment, including the handlers' catch blocks and ReadAsync.
            __isset.ex = true;
            this._ex = value;
          }
        }

        public SubscribeProject_result()
        {
        }

        public async global::System.Threading.Tasks.Task ReadAsync(Thrift.Protocol.TProtocol iprot, global::System.Threading.CancellationToken cancellationToken)
        {
          iprot.IncrementRecursionDepth();
          try
          {
            await iprot.ReadStructBeginAsync(cancellationToken);
            while (true)
            {
              var field = await iprot.ReadFieldBeginAsync(cancellationToken);
              if (field.Type == Thrift.Protocol.Entities.TType.Stop) { 
                break;
              }
              switch (field.ID)
              {
                case 1:
                  if (field.Type == Thrift.Protocol.Entities.TType.Struct)
                  {
                    // A new exception object is created and filled from the wire rather than being
                    // thrown, leaving the caller to decide what to do with it.
                    Ex = new global::DesktopConnector.Automation.Sdk.Proxies.AutomationException();
                    await Ex.ReadAsync(iprot, cancellationToken);
                  }
                  else
                  {
                    await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                  }
                  break;
                // Any other ID, including a future result value, is skipped.
                default:
                  await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                  break;
              }

              await iprot.ReadFieldEndAsync(cancellationToken);
            }

            await iprot.ReadStructEndAsync(cancellationToken);
          }
          finally
          {
            iprot.DecrementRecursionDepth();
          }
        }

        public async global::System.Threading.Tasks.Task WriteAsync(Thrift.Protocol.TProtocol oprot, global::System.Threading.CancellationToken cancellationToken)
        {
          oprot.IncrementRecursionDepth();
          try
          {
            var struc = new Thrift.Protocol.Entities.TStruct("SubscribeProject_result");
            await oprot.WriteStructBeginAsync(struc, cancellationToken);
            var field = new Thrift.Protocol.Entities.TField();

            // The checks are in the reverse order from the args structs but give the same outcome:
            // the field is written only when flagged and non-null.
            if (__isset.ex && Ex != null)
            {
              field.Name = "Ex";
              field.Type = Thrift.Protocol.Entities.TType.Struct;
              field.ID = 1;
              await oprot.WriteFieldBeginAsync(field, cancellationToken);
              await Ex.WriteAsync(oprot, cancellationToken);
              await oprot.WriteFieldEndAsync(cancellationToken);
            }
            await oprot.WriteFieldStopAsync(cancellationToken);
            await oprot.WriteStructEndAsync(cancellationToken);
          }
          finally
          {
            oprot.DecrementRecursionDepth();
          }
        }

        public override bool Equals(object that)
        {
          var other = that as global::DesktopConnector.Automation.Sdk.Proxies.ServiceContract.InternalStructs.SubscribeProject_result;
          if (other == null) return false;
          if (ReferenceEquals(this, other)) return true;
          // With a single field, equality reduces to equal flags and, when set, equal exceptions
          // by Object.Equals.
          return ((__isset.ex == other.__isset.ex) && ((!__isset.ex) || (global::System.Object.Equals(Ex, other.Ex))));
        }

        public override int GetHashCode() {
          var hashcode = 157;
          unchecked {
            // An empty result keeps the seed 157; a set Ex with hash h gives 62329 + h.
            if ((Ex != null) && __isset.ex)
              hashcode = (hashcode * 397) + Ex.GetHashCode();
          }
          return hashcode;
        }

        public override string ToString()
        {
          // Yields "SubscribeProject_result()" when no exception is present.
          var sb = new global::System.Text.StringBuilder("SubscribeProject_result(");
          int fieldCount = 0;
          if ((Ex != null) && __isset.ex)
          {
            if(0 < fieldCount++) { sb.Append(", "); }
            sb.Append("Ex: ");
            Ex.ToString(sb);
          }
          sb.Append(")");
          return sb.ToString();
        }
      }


      /// <summary>
      /// Argument struct for WaitForCreateFolder with one optional request struct at ID 1.
      /// </summary>
      public class WaitForCreateFolder_args : Thrift.Protocol.TBase, Thrift.Protocol.TUnionBase
      {
        private global::DesktopConnector.Automation.Sdk.Proxies.WaitForCreateFolderRequest? _request;
        public Isset __isset;
        public struct Isset
        {
          public bool request;
        }

        public global::DesktopConnector.Automation.Sdk.Proxies.WaitForCreateFolderRequest? Request
        {
          get
          {
            return _request;
          }
          set
          {
            // Marks the field as assigned regardless of the value, as in the other args structs.
            __isset.request = true;
            this._request = value;
          }
        }

        public WaitForCreateFolder_args()
        {
        }

        public async global::System.Threading.Tasks.Task ReadAsync(Thrift.Protocol.TProtocol iprot, global::System.Threading.CancellationToken cancellationToken)
        {
          iprot.IncrementRecursionDepth();
          try
          {
            await iprot.ReadStructBeginAsync(cancellationToken);
            while (true)
            {
              var field = await iprot.ReadFieldBeginAsync(cancellationToken);
              if (field.Type == Thrift.Protocol.Entities.TType.Stop) { 
                break;
              }
              // Only ID 1 with wire type Struct is read; anything else is skipped and leaves
              // Request unset.
              switch (field.ID)
              {
                case 1:
                  if (field.Type == Thrift.Protocol.Entities.TType.Struct)
                  {
                    // The object is created through the property, so the flag is raised before its
                    // contents are read.
                    Request = new global::DesktopConnector.Automation.Sdk.Proxies.WaitForCreateFolderRequest();
                    await Request.ReadAsync(iprot, cancellationToken);
                  }
                  else
                  {
                    await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                  }
                  break;
                default:
                  await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                  break;
              }

              await iprot.ReadFieldEndAsync(cancellationToken);
            }

            await iprot.ReadStructEndAsync(cancellationToken);
          }
          finally
          {
            iprot.DecrementRecursionDepth();
          }
        }

        public async global::System.Threading.Tasks.Task WriteAsync(Thrift.Protocol.TProtocol oprot, global::System.Threading.CancellationToken cancellationToken)
        {
          oprot.IncrementRecursionDepth();
          try
          {
            var struc = new Thrift.Protocol.Entities.TStruct("WaitForCreateFolder_args");
            await oprot.WriteStructBeginAsync(struc, cancellationToken);
            var field = new Thrift.Protocol.Entities.TField();
            // An unset or null request leaves the encoded struct as just a Stop marker.
            if (Request != null && __isset.request)
            {
              field.Name = "request";
              field.Type = Thrift.Protocol.Entities.TType.Struct;
              field.ID = 1;
              await oprot.WriteFieldBeginAsync(field, cancellationToken);
              await Request.WriteAsync(oprot, cancellationToken);
              await oprot.WriteFieldEndAsync(cancellationToken);
            }
            await oprot.WriteFieldStopAsync(cancellationToken);
            await oprot.WriteStructEndAsync(cancellationToken);
          }
          finally
          {
            oprot.DecrementRecursionDepth();
          }
        }

        public override bool Equals(object that)
        {
          var other = that as global::DesktopConnector.Automation.Sdk.Proxies.ServiceContract.InternalStructs.WaitForCreateFolder_args;
          if (other == null) return false;
          if (ReferenceEquals(this, other)) return true;
          // Two instances with no request assigned are equal whatever their backing values hold.
          return ((__isset.request == other.__isset.request) && ((!__isset.request) || (global::System.Object.Equals(Request, other.Request))));
        }

        public override int GetHashCode() {
          var hashcode = 157;
          unchecked {
            // Hashing mirrors Equals for the single field, with the seed 157 when it is absent.
            if (Request != null && __isset.request)
              hashcode = (hashcode * 397) + Request.GetHashCode();
          }
          return hashcode;
        }

        public override string ToString()
        {
          var sb = new global::System.Text.StringBuilder("WaitForCreateFolder_args(");
          int fieldCount = 0;
          if (Request != null && __isset.request)
          {
            if(0 < fieldCount++) { sb.Append(", "); }
            sb.Append("Request: ");
            Request.ToString(sb);
          }
          sb.Append(")");
          return sb.ToString();
        }
      }


      /// <summary>
      /// Result struct for WaitForCreateFolder; like the others it holds only an optional
      /// AutomationException at ID 1.
      /// </summary>
      public class WaitForCreateFolder_result : Thrift.Protocol.TBase, Thrift.Protocol.TUnionBase
      {
        private global::DesktopConnector.Automation.Sdk.Proxies.AutomationException? _ex;
        public Isset __isset;
        public struct Isset
        {
          public bool ex;
        }

        public global::DesktopConnector.Automation.Sdk.Proxies.AutomationException? Ex
        {
          get
          {
            return _ex;
          }
          set
          {
            __isset.ex = true;
            this._ex = value;
          }
        }

        public WaitForCreateFolder_result()
        {
        }

        public async global::System.Threading.Tasks.Task ReadAsync(Thrift.Protocol.TProtocol iprot, global::System.Threading.CancellationToken cancellationToken)
        {
          iprot.IncrementRecursionDepth();
          try
          {
            await iprot.ReadStructBeginAsync(cancellationToken);
            while (true)
            {
              var field = await iprot.ReadFieldBeginAsync(cancellationToken);
              if (field.Type == Thrift.Protocol.Entities.TType.Stop) { 
                break;
              }
              switch (field.ID)
              {
                case 1:
                  if (field.Type == Thrift.Protocol.Entities.TType.Struct)
                  {
                    // The decoded exception lands in Ex with its flag raised, so a later
                    // WriteAsync would send it again.
                    Ex = new global::DesktopConnector.Automation.Sdk.Proxies.AutomationException();
                    await Ex.ReadAsync(iprot, cancellationToken);
                  }
                  else
                  {
                    await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                  }
                  break;
                default:
                  await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                  break;
              }

              await iprot.ReadFieldEndAsync(cancellationToken);
            }

            await iprot.ReadStructEndAsync(cancellationToken);
          }
          finally
          {
            iprot.DecrementRecursionDepth();
          }
        }

        public async global::System.Threading.Tasks.Task WriteAsync(Thrift.Protocol.TProtocol oprot, global::System.Threading.CancellationToken cancellationToken)
        {
          oprot.IncrementRecursionDepth();
          try
          {
            var struc = new Thrift.Protocol.Entities.TStruct("WaitForCreateFolder_result");
            await oprot.WriteStructBeginAsync(struc, cancellationToken);
            var field = new Thrift.Protocol.Entities.TField();

            // Both conditions must hold before field 1 is emitted.
            if (__isset.ex && Ex != null)
            {
              field.Name = "Ex";
              field.Type = Thrift.Protocol.Entities.TType.Struct;
              field.ID = 1;
              await oprot.WriteFieldBeginAsync(field, cancellationToken);
              await Ex.WriteAsync(oprot, cancellationToken);
              await oprot.WriteFieldEndAsync(cancellationToken);
            }
            await oprot.WriteFieldStopAsync(cancellationToken);
            await oprot.WriteStructEndAsync(cancellationToken);
          }
          finally
          {
            oprot.DecrementRecursionDepth();
          }
        }

        public override bool Equals(object that)
        {
          var other = that as global::DesktopConnector.Automation.Sdk.Proxies.ServiceContract.InternalStructs.WaitForCreateFolder_result;
          if (other == null) return false;
          if (ReferenceEquals(this, other)) return true;
          // Flag and value comparison as in SubscribeProject_result.
          return ((__isset.ex == other.__isset.ex) && ((!__isset.ex) || (global::System.Object.Equals(Ex, other.Ex))));
        }

        public override int GetHashCode() {
          var hashcode = 157;
          unchecked {
            if ((Ex != null) && __isset.ex)
              hashcode = (hashcode * 397) + Ex.GetHashCode();
          }
          return hashcode;
        }

        public override string ToString()
        {
          var sb = new global::System.Text.StringBuilder("WaitForCreateFolder_result(");
          int fieldCount = 0;
          // Omits Ex from the text when it is null, even if flagged.
          if ((Ex != null) && __isset.ex)
          {
            if(0 < fieldCount++) { sb.Append(", "); }
            sb.Append("Ex: ");
            Ex.ToString(sb);
          }
          sb.Append(")");
          return sb.ToString();
        }
      }


      public partial class WaitForCreateFile_args : Thrift.Protocol.TBase, Thrift.Protocol.TUnionBase
      {
        /// <summary>
        /// Backing field for the optional request struct of WaitForCreateFile_args.
        /// </summary>
        private global::DesktopConnector.Automation.Sdk.Proxies.WaitForCreateFileRequest? _request;
        /// <summary>
        /// Tracks assignment of Request in the same way as the other args structs.
        /// </summary>
        public Isset __isset;
        public struct Isset
        {
          public bool request;
        }

        public global::DesktopConnector.Automation.Sdk.Proxies.WaitForCreateFileRequest? Request
        {
          get
          {
            return _request;
          }
          set
          {
            // Raising the flag here keeps a later assignment visible to any code that checks
            // __isset.request.
            __isset.request = true;
            this._request = value;
          }
        }

        /// <summary>
        /// Starts with no field set and its flag false.
        /// </summary>
        public WaitForCreateFile_args()
        {
        }
      }

    }
  }
}
