/*
 * Client-side stubs for a Thrift RPC service that drives a desktop sync client from automation
 * code. Each public operation writes a named call message to the output protocol and then waits
 * for the reply on the input protocol. Every operation is split into a send_ method, which frames
 * the call, writes an args struct and flushes, and a recv_ method, which reads the next message
 * and turns failures into thrown exceptions. Both halves use the protocols inherited from
 * TBaseClient and keep no table of pending calls, so one call's reply must be read before another
 * call writes. Only GetFeatureFlags returns a value; the other operations signal success only by
 * completing without an exception.
 */
#pragma warning disable IDE0079
#pragma warning disable IDE0083
#pragma warning disable IDE1006

namespace DesktopConnector.Automation.Sdk.Proxies
{
  public partial class ServiceContract {
    public partial class Client : Thrift.TBaseClient, System.IDisposable, IAsync
    {
      /// <summary>
      /// Passes the same protocol as both input and output, so InputProtocol and OutputProtocol
      /// refer to one instance and requests and replies go through the same underlying transport.
      /// </summary>
      public Client(Thrift.Protocol.TProtocol protocol) : this(protocol, protocol)
      {
      }

      /// <summary>
      /// TBaseClient stores these as InputProtocol and OutputProtocol. Every send_ method below
      /// writes only to the output side and every recv_ method reads only from the input side.
      /// </summary>
      public Client(Thrift.Protocol.TProtocol inputProtocol, Thrift.Protocol.TProtocol outputProtocol) : base(inputProtocol, outputProtocol)
      {
      }

      /// <summary>
      /// Initializes the automation server
      /// </summary>
      public async System.Threading.Tasks.Task InitializeAsync(System.Threading.CancellationToken cancellationToken = default)
      {
        // The order matters. recv reads whatever message arrives next on the input protocol, so
        // awaiting send first and recv second is the only thing that pairs this request with its
        // reply.
        await send_InitializeAsync(cancellationToken);
        // The Initialize result struct is decoded without checking any declared exception field.
        // The only failures this call surfaces are a TApplicationException sent by the server, or
        // an error thrown while reading.
        await recv_InitializeAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task send_InitializeAsync(System.Threading.CancellationToken cancellationToken = default)
      {
        // Every outgoing header carries three things: the method name the server dispatches on,
        // the Call message type, and the client's current SeqId. Here the header is ("Initialize",
        // Call, SeqId), and the name string must match the name the server registered for this
        // operation.
        await OutputProtocol.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("Initialize", Thrift.Protocol.Entities.TMessageType.Call, SeqId), cancellationToken);
        // Initialize takes no parameters, but an empty args struct is still written, so the
        // message body keeps the struct framing a reader of this call expects.
        var args = new InternalStructs.Initialize_args();
        await args.WriteAsync(OutputProtocol, cancellationToken);
        await OutputProtocol.WriteMessageEndAsync(cancellationToken);
        // Flushing pushes bytes the transport has buffered onto the wire. Without it, a buffered
        // or framed transport could hold the request back, and the following recv would wait for a
        // reply the server never had a chance to produce.
        await OutputProtocol.Transport.FlushAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task recv_InitializeAsync(System.Threading.CancellationToken cancellationToken = default)
      {
        // Only the type of the reply header is consulted in this method; the name and sequence id
        // it carries are read but not compared to anything.
        var msg = await InputProtocol.ReadMessageBeginAsync(cancellationToken);
        // An Exception-typed reply carries a TApplicationException instead of a result struct. In
        // Thrift this is how the server reports failures outside the handler's declared results,
        // such as an unknown method name or an internal processing error.
        if (msg.Type == Thrift.Protocol.Entities.TMessageType.Exception)
        {
          var x = await Thrift.TApplicationException.ReadAsync(InputProtocol, cancellationToken);
          // The message end is consumed before throwing. This leaves the input protocol on a
          // message boundary, so a later call on this client starts reading at the beginning of
          // its own reply.
          await InputProtocol.ReadMessageEndAsync(cancellationToken);
          throw x;
        }
        // A normal reply body is decoded into the generated result struct. For Initialize nothing
        // from it is handed back, so reading it only serves to consume the message.
        var result = new InternalStructs.Initialize_result();
        await result.ReadAsync(InputProtocol, cancellationToken);
        await InputProtocol.ReadMessageEndAsync(cancellationToken);
        return;
      }

      /// <summary>
      /// Subscribe to server events related to a project to validate they&apos;re
      /// being managed correctly by the desktop client.
      /// </summary>
      public async System.Threading.Tasks.Task SubscribeProjectAsync(SubscribeProjectRequest request, SubscribeProjectValidation validation, System.Threading.CancellationToken cancellationToken = default)
      {
        // Request and validation travel together in one args struct. The returned task carries no
        // value: completing means the server's reply held neither an application exception nor the
        // declared ex field.
        await send_SubscribeProjectAsync(request, validation, cancellationToken);
        await recv_SubscribeProjectAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task send_SubscribeProjectAsync(SubscribeProjectRequest request, SubscribeProjectValidation validation, System.Threading.CancellationToken cancellationToken = default)
      {
        // Example header: ("SubscribeProject", Call, SeqId). The two parameters become the Request
        // and Validation fields of the args struct that follows.
        await OutputProtocol.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("SubscribeProject", Thrift.Protocol.Entities.TMessageType.Call, SeqId), cancellationToken);
        // The parameters are assigned as given, including null. This method checks neither of them
        // before handing the struct to WriteAsync.
        var args = new InternalStructs.SubscribeProject_args
        {
          Request = request,
          Validation = validation
        };
        await args.WriteAsync(OutputProtocol, cancellationToken);
        await OutputProtocol.WriteMessageEndAsync(cancellationToken);
        // Same flush as the other send_ methods. The request must be fully on the wire before the
        // paired recv starts waiting.
        await OutputProtocol.Transport.FlushAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task recv_SubscribeProjectAsync(System.Threading.CancellationToken cancellationToken = default)
      {
        // Handled like recv_InitializeAsync up to decoding the result. Unlike it, this result
        // struct can carry a declared service exception, which is checked below.
        var msg = await InputProtocol.ReadMessageBeginAsync(cancellationToken);
        if (msg.Type == Thrift.Protocol.Entities.TMessageType.Exception)
        {
          var x = await Thrift.TApplicationException.ReadAsync(InputProtocol, cancellationToken);
          await InputProtocol.ReadMessageEndAsync(cancellationToken);
          throw x;
        }
        var result = new InternalStructs.SubscribeProject_result();
        await result.ReadAsync(InputProtocol, cancellationToken);
        await InputProtocol.ReadMessageEndAsync(cancellationToken);
        // __isset.ex is true when the decoded reply body contained the ex field, and that
        // exception object is rethrown as is. Trace: a Reply whose body holds ex sets the flag, so
        // result.Ex is thrown; a Reply with an empty body leaves it false, so the method returns
        // normally.
        if (result.__isset.ex) {
          throw result.Ex;
        }
        return;
      }

      /// <summary>
      /// Validate that a pending (or past) folder creation was processed by the
      /// desktop client.
      /// </summary>
      public async System.Threading.Tasks.Task WaitForCreateFolderAsync(WaitForCreateFolderRequest request, System.Threading.CancellationToken cancellationToken = default)
      {
        // The caller gets no result value. cancellationToken, passed down to every read and write,
        // is the only bound this client puts on how long the wait for the server's answer can
        // last.
        await send_WaitForCreateFolderAsync(request, cancellationToken);
        await recv_WaitForCreateFolderAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task send_WaitForCreateFolderAsync(WaitForCreateFolderRequest request, System.Threading.CancellationToken cancellationToken = default)
      {
        // Header is ("WaitForCreateFolder", Call, SeqId). The args struct carries only the Request
        // field.
        await OutputProtocol.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("WaitForCreateFolder", Thrift.Protocol.Entities.TMessageType.Call, SeqId), cancellationToken);
        var args = new InternalStructs.WaitForCreateFolder_args
        {
          Request = request
        };
        await args.WriteAsync(OutputProtocol, cancellationToken);
        await OutputProtocol.WriteMessageEndAsync(cancellationToken);
        await OutputProtocol.Transport.FlushAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task recv_WaitForCreateFolderAsync(System.Threading.CancellationToken cancellationToken = default)
      {
        // Reply handling follows the same three outcomes as the other recv_ methods: an
        // application exception is thrown, a declared ex is rethrown, or the method returns.
        var msg = await InputProtocol.ReadMessageBeginAsync(cancellationToken);
        if (msg.Type == Thrift.Protocol.Entities.TMessageType.Exception)
        {
          var x = await Thrift.TApplicationException.ReadAsync(InputProtocol, cancellationToken);
          await InputProtocol.ReadMessageEndAsync(cancellationToken);
          throw x;
        }
        var result = new InternalStructs.WaitForCreateFolder_result();
        await result.ReadAsync(InputProtocol, cancellationToken);
        await InputProtocol.ReadMessageEndAsync(cancellationToken);
        // A reply without ex lets the task complete normally. That completion is the only success
        // signal this operation gives its caller.
        if (result.__isset.ex) {
          throw result.Ex;
        }
        return;
      }

      /// <summary>
      /// Validate that a pending (or past) file creation was processed by the
      /// desktop client.
      /// </summary>
      public async System.Threading.Tasks.Task WaitForCreateFileAsync(WaitForCreateFileRequest request, System.Threading.CancellationToken cancellationToken = default)
      {
        // Same send-then-recv pairing as the other wrappers. The caller learns the outcome only
        // from whether the returned task completes or throws.
        await send_WaitForCreateFileAsync(request, cancellationToken);
        await recv_WaitForCreateFileAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task send_WaitForCreateFileAsync(WaitForCreateFileRequest request, System.Threading.CancellationToken cancellationToken = default)
      {
        // Header is ("WaitForCreateFile", Call, SeqId), followed by an args struct holding the
        // single Request field.
        await OutputProtocol.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("WaitForCreateFile", Thrift.Protocol.Entities.TMessageType.Call, SeqId), cancellationToken);
        var args = new InternalStructs.WaitForCreateFile_args
        {
          Request = request
        };
        await args.WriteAsync(OutputProtocol, cancellationToken);
        await OutputProtocol.WriteMessageEndAsync(cancellationToken);
        await OutputProtocol.Transport.FlushAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task recv_WaitForCreateFileAsync(System.Threading.CancellationToken cancellationToken = default)
      {
        // The Exception branch is handled before any result struct is created, because the body of
        // such a message is not a WaitForCreateFile_result.
        var msg = await InputProtocol.ReadMessageBeginAsync(cancellationToken);
        if (msg.Type == Thrift.Protocol.Entities.TMessageType.Exception)
        {
          var x = await Thrift.TApplicationException.ReadAsync(InputProtocol, cancellationToken);
          await InputProtocol.ReadMessageEndAsync(cancellationToken);
          throw x;
        }
        var result = new InternalStructs.WaitForCreateFile_result();
        await result.ReadAsync(InputProtocol, cancellationToken);
        await InputProtocol.ReadMessageEndAsync(cancellationToken);
        // The declared ex is rethrown with its own type, so callers can tell a service-level
        // failure apart from a TApplicationException raised by the protocol layer.
        if (result.__isset.ex) {
          throw result.Ex;
        }
        return;
      }

      /// <summary>
      /// Validate that a pending (or past) change was filtered from sync due to
      /// matching a filter pattern.
      /// </summary>
      public async System.Threading.Tasks.Task WaitForFileFilteredFromSyncAsync(WaitForFileFilteredFromSyncRequest request, System.Threading.CancellationToken cancellationToken = default)
      {
        // Only a request is sent for this check; there is no separate validation argument, unlike
        // SubscribeProject and the delete and move operations further down.
        await send_WaitForFileFilteredFromSyncAsync(request, cancellationToken);
        await recv_WaitForFileFilteredFromSyncAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task send_WaitForFileFilteredFromSyncAsync(WaitForFileFilteredFromSyncRequest request, System.Threading.CancellationToken cancellationToken = default)
      {
        // Header is ("WaitForFileFilteredFromSync", Call, SeqId). The name is written verbatim, so
        // any change must be matched by the server's dispatch name.
        await OutputProtocol.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("WaitForFileFilteredFromSync", Thrift.Protocol.Entities.TMessageType.Call, SeqId), cancellationToken);
        var args = new InternalStructs.WaitForFileFilteredFromSync_args
        {
          Request = request
        };
        await args.WriteAsync(OutputProtocol, cancellationToken);
        await OutputProtocol.WriteMessageEndAsync(cancellationToken);
        await OutputProtocol.Transport.FlushAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task recv_WaitForFileFilteredFromSyncAsync(System.Threading.CancellationToken cancellationToken = default)
      {
        var msg = await InputProtocol.ReadMessageBeginAsync(cancellationToken);
        if (msg.Type == Thrift.Protocol.Entities.TMessageType.Exception)
        {
          var x = await Thrift.TApplicationException.ReadAsync(InputProtocol, cancellationToken);
          await InputProtocol.ReadMessageEndAsync(cancellationToken);
          throw x;
        }
        var result = new InternalStructs.WaitForFileFilteredFromSync_result();
        await result.ReadAsync(InputProtocol, cancellationToken);
        await InputProtocol.ReadMessageEndAsync(cancellationToken);
        // Any declared ex from the handler is rethrown; otherwise the method returns with nothing
        // further to read from this reply.
        if (result.__isset.ex) {
          throw result.Ex;
        }
        return;
      }

      /// <summary>
      /// Validate that a pending (or past) file was locked by the desktop
      /// client to prepare for a transfer.
      /// </summary>
      public async System.Threading.Tasks.Task WaitForImplicitLockAsync(WaitForImplicitLockRequest request, System.Threading.CancellationToken cancellationToken = default)
      {
        // Wrapper for the implicit-lock check. Like the other wait operations, it exposes the
        // result only as task completion or an exception.
        await send_WaitForImplicitLockAsync(request, cancellationToken);
        await recv_WaitForImplicitLockAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task send_WaitForImplicitLockAsync(WaitForImplicitLockRequest request, System.Threading.CancellationToken cancellationToken = default)
      {
        // Header is ("WaitForImplicitLock", Call, SeqId), and the args struct carries just
        // Request.
        await OutputProtocol.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("WaitForImplicitLock", Thrift.Protocol.Entities.TMessageType.Call, SeqId), cancellationToken);
        var args = new InternalStructs.WaitForImplicitLock_args
        {
          Request = request
        };
        await args.WriteAsync(OutputProtocol, cancellationToken);
        await OutputProtocol.WriteMessageEndAsync(cancellationToken);
        await OutputProtocol.Transport.FlushAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task recv_WaitForImplicitLockAsync(System.Threading.CancellationToken cancellationToken = default)
      {
        var msg = await InputProtocol.ReadMessageBeginAsync(cancellationToken);
        if (msg.Type == Thrift.Protocol.Entities.TMessageType.Exception)
        {
          var x = await Thrift.TApplicationException.ReadAsync(InputProtocol, cancellationToken);
          await InputProtocol.ReadMessageEndAsync(cancellationToken);
          throw x;
        }
        var result = new InternalStructs.WaitForImplicitLock_result();
        await result.ReadAsync(InputProtocol, cancellationToken);
        await InputProtocol.ReadMessageEndAsync(cancellationToken);
        // Declared ex is rethrown after the message end has already been read, so the stream is
        // left aligned for the next call.
        if (result.__isset.ex) {
          throw result.Ex;
        }
        return;
      }

      /// <summary>
      /// Sends one request under the method name DeleteFolderFromServer and awaits its reply. As
      /// with the others, success is reported only by normal completion of the task.
      /// </summary>
      public async System.Threading.Tasks.Task DeleteFolderFromServerAsync(DeleteFolderFromServerRequest request, System.Threading.CancellationToken cancellationToken = default)
      {
        await send_DeleteFolderFromServerAsync(request, cancellationToken);
        await recv_DeleteFolderFromServerAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task send_DeleteFolderFromServerAsync(DeleteFolderFromServerRequest request, System.Threading.CancellationToken cancellationToken = default)
      {
        // Header is ("DeleteFolderFromServer", Call, SeqId) with a single Request field in the
        // args struct.
        await OutputProtocol.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("DeleteFolderFromServer", Thrift.Protocol.Entities.TMessageType.Call, SeqId), cancellationToken);
        var args = new InternalStructs.DeleteFolderFromServer_args
        {
          Request = request
        };
        await args.WriteAsync(OutputProtocol, cancellationToken);
        await OutputProtocol.WriteMessageEndAsync(cancellationToken);
        await OutputProtocol.Transport.FlushAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task recv_DeleteFolderFromServerAsync(System.Threading.CancellationToken cancellationToken = default)
      {
        var msg = await InputProtocol.ReadMessageBeginAsync(cancellationToken);
        if (msg.Type == Thrift.Protocol.Entities.TMessageType.Exception)
        {
          var x = await Thrift.TApplicationException.ReadAsync(InputProtocol, cancellationToken);
          await InputProtocol.ReadMessageEndAsync(cancellationToken);
          throw x;
        }
        var result = new InternalStructs.DeleteFolderFromServer_result();
        await result.ReadAsync(InputProtocol, cancellationToken);
        await InputProtocol.ReadMessageEndAsync(cancellationToken);
        // The reply body is checked for the declared ex field only; no success value is expected
        // for this operation.
        if (result.__isset.ex) {
          throw result.Ex;
        }
        return;
      }

      /// <summary>
      /// Validate that a pending (or past) drag-and-drop operation was processed
      /// by the desktop client.
      /// </summary>
      public async System.Threading.Tasks.Task WaitForDragDropAsync(WaitForDragDropRequest request, System.Threading.CancellationToken cancellationToken = default)
      {
        // Drag-and-drop check, handled with the same single-request pattern as the create and
        // rename waits.
        await send_WaitForDragDropAsync(request, cancellationToken);
        await recv_WaitForDragDropAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task send_WaitForDragDropAsync(WaitForDragDropRequest request, System.Threading.CancellationToken cancellationToken = default)
      {
        // Header is ("WaitForDragDrop", Call, SeqId); the request is the only field written into
        // the args struct.
        await OutputProtocol.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("WaitForDragDrop", Thrift.Protocol.Entities.TMessageType.Call, SeqId), cancellationToken);
        var args = new InternalStructs.WaitForDragDrop_args
        {
          Request = request
        };
        await args.WriteAsync(OutputProtocol, cancellationToken);
        await OutputProtocol.WriteMessageEndAsync(cancellationToken);
        await OutputProtocol.Transport.FlushAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task recv_WaitForDragDropAsync(System.Threading.CancellationToken cancellationToken = default)
      {
        var msg = await InputProtocol.ReadMessageBeginAsync(cancellationToken);
        if (msg.Type == Thrift.Protocol.Entities.TMessageType.Exception)
        {
          var x = await Thrift.TApplicationException.ReadAsync(InputProtocol, cancellationToken);
          await InputProtocol.ReadMessageEndAsync(cancellationToken);
          throw x;
        }
        var result = new InternalStructs.WaitForDragDrop_result();
        await result.ReadAsync(InputProtocol, cancellationToken);
        await InputProtocol.ReadMessageEndAsync(cancellationToken);
        // Rethrows the handler's declared exception; a reply without it completes the call.
        if (result.__isset.ex) {
          throw result.Ex;
        }
        return;
      }

      /// <summary>
      /// Validate that a pending (or past) folder rename was processed by the
      /// desktop client.
      /// </summary>
      public async System.Threading.Tasks.Task WaitForRenameFolderAsync(WaitForRenameFolderRequest request, System.Threading.CancellationToken cancellationToken = default)
      {
        // Folder-rename check, following the same send-then-recv order as the other operations.
        await send_WaitForRenameFolderAsync(request, cancellationToken);
        await recv_WaitForRenameFolderAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task send_WaitForRenameFolderAsync(WaitForRenameFolderRequest request, System.Threading.CancellationToken cancellationToken = default)
      {
        // Header is ("WaitForRenameFolder", Call, SeqId) with a single Request field.
        await OutputProtocol.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("WaitForRenameFolder", Thrift.Protocol.Entities.TMessageType.Call, SeqId), cancellationToken);
        var args = new InternalStructs.WaitForRenameFolder_args
        {
          Request = request
        };
        await args.WriteAsync(OutputProtocol, cancellationToken);
        await OutputProtocol.WriteMessageEndAsync(cancellationToken);
        await OutputProtocol.Transport.FlushAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task recv_WaitForRenameFolderAsync(System.Threading.CancellationToken cancellationToken = default)
      {
        var msg = await InputProtocol.ReadMessageBeginAsync(cancellationToken);
        if (msg.Type == Thrift.Protocol.Entities.TMessageType.Exception)
        {
          var x = await Thrift.TApplicationException.ReadAsync(InputProtocol, cancellationToken);
          await InputProtocol.ReadMessageEndAsync(cancellationToken);
          throw x;
        }
        var result = new InternalStructs.WaitForRenameFolder_result();
        await result.ReadAsync(InputProtocol, cancellationToken);
        await InputProtocol.ReadMessageEndAsync(cancellationToken);
        // Same ex handling as the other void operations: the flag decides between throwing
        // result.Ex and returning.
        if (result.__isset.ex) {
          throw result.Ex;
        }
        return;
      }

      /// <summary>
      /// Validate that a pending (or past) folder deletion was processed by the
      /// desktop client.
      /// </summary>
      public async System.Threading.Tasks.Task WaitForDeleteFolderAsync(WaitForDeleteFolderRequest request, System.Threading.CancellationToken cancellationToken = default)
      {
        // Folder-deletion check; only a request is passed, with no validation struct, unlike the
        // file-deletion call below.
        await send_WaitForDeleteFolderAsync(request, cancellationToken);
        await recv_WaitForDeleteFolderAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task send_WaitForDeleteFolderAsync(WaitForDeleteFolderRequest request, System.Threading.CancellationToken cancellationToken = default)
      {
        // Header is ("WaitForDeleteFolder", Call, SeqId), followed by an args struct with the
        // Request field.
        await OutputProtocol.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("WaitForDeleteFolder", Thrift.Protocol.Entities.TMessageType.Call, SeqId), cancellationToken);
        var args = new InternalStructs.WaitForDeleteFolder_args
        {
          Request = request
        };
        await args.WriteAsync(OutputProtocol, cancellationToken);
        await OutputProtocol.WriteMessageEndAsync(cancellationToken);
        await OutputProtocol.Transport.FlushAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task recv_WaitForDeleteFolderAsync(System.Threading.CancellationToken cancellationToken = default)
      {
        var msg = await InputProtocol.ReadMessageBeginAsync(cancellationToken);
        if (msg.Type == Thrift.Protocol.Entities.TMessageType.Exception)
        {
          var x = await Thrift.TApplicationException.ReadAsync(InputProtocol, cancellationToken);
          await InputProtocol.ReadMessageEndAsync(cancellationToken);
          throw x;
        }
        var result = new InternalStructs.WaitForDeleteFolder_result();
        await result.ReadAsync(InputProtocol, cancellationToken);
        await InputProtocol.ReadMessageEndAsync(cancellationToken);
        // A reply without ex lets the task finish normally; a reply with ex surfaces it to the
        // caller unchanged.
        if (result.__isset.ex) {
          throw result.Ex;
        }
        return;
      }

      /// <summary>
      /// Validate that a pending (or past) file deletion was processed by the
      /// desktop client.
      /// </summary>
      public async System.Threading.Tasks.Task WaitForDeleteFileAsync(WaitForDeleteFileRequest request, WaitForDeleteFileValidation validation, System.Threading.CancellationToken cancellationToken = default)
      {
        // Takes a validation struct alongside the request. Both are serialized into one args
        // struct, so the server receives them as a single call.
        await send_WaitForDeleteFileAsync(request, validation, cancellationToken);
        await recv_WaitForDeleteFileAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task send_WaitForDeleteFileAsync(WaitForDeleteFileRequest request, WaitForDeleteFileValidation validation, System.Threading.CancellationToken cancellationToken = default)
      {
        // Header is ("WaitForDeleteFile", Call, SeqId). The args struct sets both Request and
        // Validation, mirroring SubscribeProject.
        await OutputProtocol.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("WaitForDeleteFile", Thrift.Protocol.Entities.TMessageType.Call, SeqId), cancellationToken);
        var args = new InternalStructs.WaitForDeleteFile_args
        {
          Request = request,
          Validation = validation
        };
        await args.WriteAsync(OutputProtocol, cancellationToken);
        await OutputProtocol.WriteMessageEndAsync(cancellationToken);
        await OutputProtocol.Transport.FlushAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task recv_WaitForDeleteFileAsync(System.Threading.CancellationToken cancellationToken = default)
      {
        var msg = await InputProtocol.ReadMessageBeginAsync(cancellationToken);
        if (msg.Type == Thrift.Protocol.Entities.TMessageType.Exception)
        {
          var x = await Thrift.TApplicationException.ReadAsync(InputProtocol, cancellationToken);
          await InputProtocol.ReadMessageEndAsync(cancellationToken);
          throw x;
        }
        var result = new InternalStructs.WaitForDeleteFile_result();
        await result.ReadAsync(InputProtocol, cancellationToken);
        await InputProtocol.ReadMessageEndAsync(cancellationToken);
        // Rethrows a declared ex; otherwise the call completes without a value.
        if (result.__isset.ex) {
          throw result.Ex;
        }
        return;
      }

      /// <summary>
      /// Validate that a pending (or past) file move was processed by the
      /// desktop client.
      /// </summary>
      public async System.Threading.Tasks.Task WaitForMoveFileAsync(WaitForMoveFileRequest request, WaitForMoveFileValidation validation, System.Threading.CancellationToken cancellationToken = default)
      {
        // File-move check with request and validation, sent and received in the usual order.
        await send_WaitForMoveFileAsync(request, validation, cancellationToken);
        await recv_WaitForMoveFileAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task send_WaitForMoveFileAsync(WaitForMoveFileRequest request, WaitForMoveFileValidation validation, System.Threading.CancellationToken cancellationToken = default)
      {
        // Header is ("WaitForMoveFile", Call, SeqId), and both parameters become fields of the
        // args struct.
        await OutputProtocol.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("WaitForMoveFile", Thrift.Protocol.Entities.TMessageType.Call, SeqId), cancellationToken);
        var args = new InternalStructs.WaitForMoveFile_args
        {
          Request = request,
          Validation = validation
        };
        await args.WriteAsync(OutputProtocol, cancellationToken);
        await OutputProtocol.WriteMessageEndAsync(cancellationToken);
        await OutputProtocol.Transport.FlushAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task recv_WaitForMoveFileAsync(System.Threading.CancellationToken cancellationToken = default)
      {
        var msg = await InputProtocol.ReadMessageBeginAsync(cancellationToken);
        if (msg.Type == Thrift.Protocol.Entities.TMessageType.Exception)
        {
          var x = await Thrift.TApplicationException.ReadAsync(InputProtocol, cancellationToken);
          await InputProtocol.ReadMessageEndAsync(cancellationToken);
          throw x;
        }
        var result = new InternalStructs.WaitForMoveFile_result();
        await result.ReadAsync(InputProtocol, cancellationToken);
        await InputProtocol.ReadMessageEndAsync(cancellationToken);
        // Declared ex is rethrown; a clean reply returns normally.
        if (result.__isset.ex) {
          throw result.Ex;
        }
        return;
      }

      /// <summary>
      /// Validate that a pending (or past) folder move was processed by the
      /// desktop client.
      /// </summary>
      public async System.Threading.Tasks.Task WaitForMoveFolderAsync(WaitForMoveFolderRequest request, WaitForMoveFolderValidation validation, System.Threading.CancellationToken cancellationToken = default)
      {
        // Folder-move check, with the same request-plus-validation shape as WaitForMoveFileAsync.
        await send_WaitForMoveFolderAsync(request, validation, cancellationToken);
        await recv_WaitForMoveFolderAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task send_WaitForMoveFolderAsync(WaitForMoveFolderRequest request, WaitForMoveFolderValidation validation, System.Threading.CancellationToken cancellationToken = default)
      {
        // Header is ("WaitForMoveFolder", Call, SeqId) with Request and Validation set in the args
        // struct.
        await OutputProtocol.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("WaitForMoveFolder", Thrift.Protocol.Entities.TMessageType.Call, SeqId), cancellationToken);
        var args = new InternalStructs.WaitForMoveFolder_args
        {
          Request = request,
          Validation = validation
        };
        await args.WriteAsync(OutputProtocol, cancellationToken);
        await OutputProtocol.WriteMessageEndAsync(cancellationToken);
        await OutputProtocol.Transport.FlushAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task recv_WaitForMoveFolderAsync(System.Threading.CancellationToken cancellationToken = default)
      {
        var msg = await InputProtocol.ReadMessageBeginAsync(cancellationToken);
        if (msg.Type == Thrift.Protocol.Entities.TMessageType.Exception)
        {
          var x = await Thrift.TApplicationException.ReadAsync(InputProtocol, cancellationToken);
          await InputProtocol.ReadMessageEndAsync(cancellationToken);
          throw x;
        }
        var result = new InternalStructs.WaitForMoveFolder_result();
        await result.ReadAsync(InputProtocol, cancellationToken);
        await InputProtocol.ReadMessageEndAsync(cancellationToken);
        // Same flag check as the other void operations; an ex in the reply becomes the thrown
        // exception.
        if (result.__isset.ex) {
          throw result.Ex;
        }
        return;
      }

      /// <summary>
      /// Get the server-side values of the feature flags that influence client
      /// behavior.
      /// </summary>
      public async System.Threading.Tasks.Task<FeatureFlags> GetFeatureFlagsAsync(System.Threading.CancellationToken cancellationToken = default)
      {
        // Unlike every other wrapper here, the value produced by recv is returned, so the task
        // yields the decoded FeatureFlags.
        await send_GetFeatureFlagsAsync(cancellationToken);
        return await recv_GetFeatureFlagsAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task send_GetFeatureFlagsAsync(System.Threading.CancellationToken cancellationToken = default)
      {
        // GetFeatureFlags takes no parameters. The header is ("GetFeatureFlags", Call, SeqId),
        // followed by an empty args struct, as with Initialize.
        await OutputProtocol.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("GetFeatureFlags", Thrift.Protocol.Entities.TMessageType.Call, SeqId), cancellationToken);
        var args = new InternalStructs.GetFeatureFlags_args();
        await args.WriteAsync(OutputProtocol, cancellationToken);
        await OutputProtocol.WriteMessageEndAsync(cancellationToken);
        await OutputProtocol.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Returns a value, so besides the usual exception paths it must also handle a reply that
      /// sets no field at all.
      /// </summary>
      public async System.Threading.Tasks.Task<FeatureFlags> recv_GetFeatureFlagsAsync(System.Threading.CancellationToken cancellationToken = default)
      {
        var msg = await InputProtocol.ReadMessageBeginAsync(cancellationToken);
        if (msg.Type == Thrift.Protocol.Entities.TMessageType.Exception)
        {
          var x = await Thrift.TApplicationException.ReadAsync(InputProtocol, cancellationToken);
          await InputProtocol.ReadMessageEndAsync(cancellationToken);
          throw x;
        }
        var result = new InternalStructs.GetFeatureFlags_result();
        await result.ReadAsync(InputProtocol, cancellationToken);
        await InputProtocol.ReadMessageEndAsync(cancellationToken);
        // success is checked before ex, so a reply that set success returns its value immediately.
        // Trace: a body with success returns FeatureFlags; a body with only ex throws result.Ex;
        // an empty body falls through to the MissingResult throw.
        if (result.__isset.success)
        {
          return result.Success;
        }
        if (result.__isset.ex) {
          throw result.Ex;
        }
        // Reached when the reply decoded cleanly but set neither success nor ex. The client
        // reports this as a TApplicationException of type MissingResult, the same exception type
        // used for server-sent failures above, so a handler catching TApplicationException sees
        // both cases.
        throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "GetFeatureFlagsAsync failed: unknown result");
      }

      /// <summary>
      /// Control the ability for folder monitors to emit native system events.
      /// </summary>
      public async System.Threading.Tasks.Task SetFolderMonitorEnablementAsync(SetFolderMonitorEnablementRequest request, System.Threading.CancellationToken cancellationToken = default)
      {
        // Enables or disables native event emission by folder monitors through a single request,
        // with outcomes reported like the other void operations.
        await send_SetFolderMonitorEnablementAsync(request, cancellationToken);
        await recv_SetFolderMonitorEnablementAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task send_SetFolderMonitorEnablementAsync(SetFolderMonitorEnablementRequest request, System.Threading.CancellationToken cancellationToken = default)
      {
        // Header is ("SetFolderMonitorEnablement", Call, SeqId), and the args struct holds the
        // Request.
        await OutputProtocol.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("SetFolderMonitorEnablement", Thrift.Protocol.Entities.TMessageType.Call, SeqId), cancellationToken);
        var args = new InternalStructs.SetFolderMonitorEnablement_args
        {
          Request = request
        };
        await args.WriteAsync(OutputProtocol, cancellationToken);
        await OutputProtocol.WriteMessageEndAsync(cancellationToken);
        await OutputProtocol.Transport.FlushAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task recv_SetFolderMonitorEnablementAsync(System.Threading.CancellationToken cancellationToken = default)
      {
        var msg = await InputProtocol.ReadMessageBeginAsync(cancellationToken);
        if (msg.Type == Thrift.Protocol.Entities.TMessageType.Exception)
        {
          var x = await Thrift.TApplicationException.ReadAsync(InputProtocol, cancellationToken);
          await InputProtocol.ReadMessageEndAsync(cancellationToken);
          throw x;
        }
        var result = new InternalStructs.SetFolderMonitorEnablement_result();
        await result.ReadAsync(InputProtocol, cancellationToken);
        await InputProtocol.ReadMessageEndAsync(cancellationToken);
        // Any declared ex is rethrown; otherwise the setting call completes without a value.
        if (result.__isset.ex) {
          throw result.Ex;
        }
        return;
      }

      /// <summary>
      /// Writes the EnsureNoJobs request and then awaits recv_EnsureNoJobsAsync for the reply, in
      /// the same send-then-receive order as the other operations.
      /// </summary>
      public async System.Threading.Tasks.Task EnsureNoJobsAsync(EnsureNoJobsRequest request, System.Threading.CancellationToken cancellationToken = default)
      {
        await send_EnsureNoJobsAsync(request, cancellationToken);
        await recv_EnsureNoJobsAsync(cancellationToken);
      }

      public async System.Threading.Tasks.Task send_EnsureNoJobsAsync(EnsureNoJobsRequest request, System.Threading.CancellationToken cancellationToken = default)
      {
        // Header is ("EnsureNoJobs", Call, SeqId), followed by an args struct carrying only
        // Request.
        await OutputProtocol.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("EnsureNoJobs", Thrift.Protocol.Entities.TMessageType.Call, SeqId), cancellationToken);
        var args = new InternalStructs.EnsureNoJobs_args
        {
          Request = request
        };
        await args.WriteAsync(OutputProtocol, cancellationToken);
        await OutputProtocol.WriteMessageEndAsync(cancellationToken);
        // The flush completes the request on the wire before the paired receive begins reading the
        // input protocol.
        await OutputProtocol.Transport.FlushAsync(cancellationToken);
      }
    }
  }
}
