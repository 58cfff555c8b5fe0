/*
 * Host-side gRPC server for logging: add-ins send log calls, and each handler unpacks the request
 * message and forwards its fields to the host's ILogger. Handlers run synchronously and return
 * already completed tasks. The constructor registers the instance with the service binder, so
 * constructing it is what exposes the logging endpoints.
 */
using System;
using System.Threading.Tasks;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using Grpc.Core;

namespace JALVIREX.Core.gRPC;

internal sealed class LoggerService : AddIns.Protobufs.Logger.LoggerBase
{
    public LoggerService(ILogger logger, IProtobufFactory protobufFactory, ServiceBinderBase serviceBinderBase)
    {
        // Logger and factory are checked for null here, whereas a null binder surfaces only when
        // BindService uses it.
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _protobufFactory = protobufFactory ?? throw new ArgumentNullException(nameof(protobufFactory));
        // Binding in the constructor publishes the instance before construction finishes, so both
        // fields are assigned first.
        AddIns.Protobufs.Logger.BindService(serviceBinderBase, this);
    }

    private Empty Empty => _protobufFactory.Empty;

    public override Task<global::JALVIREX.AddIns.Protobufs.Empty> LogMessage(LogMessageMessage request, ServerCallContext context)
    {
        // Positional deconstruction relies on the message's Deconstruct method; the variable order
        // must match its parameter order, or fields of the same type would be silently swapped.
        var (sourceFile, provider, message, level, resultCode, recordTimeStamp, properties, procedure, guid, processId) =
            request;

        _logger.LogMessage(sourceFile,
                           provider,
                           message,
                           level,
                           resultCode,
                           recordTimeStamp,
                           properties,
                           procedure,
                           guid,
                           processId);

        // Fully qualified return types keep the protobuf Empty and Guid apart from System.Guid,
        // since both namespaces are imported.
        return Task.FromResult(Empty);
    }

    public override Task<global::JALVIREX.AddIns.Protobufs.Guid> LogMessageBegin(LogMessageBeginMessage request, ServerCallContext context)
    {
        var (sourceFile, provider, message, level, resultCode, recordTimeStamp, properties,
            childMessages, procedure, procedureGuid, processId) = request;

        // Starts a nested log entry; the logger supplies the entry's id.
        System.Guid guid = _logger.LogMessageBegin(sourceFile,
                                                   provider,
                                                   message,
                                                   level,
                                                   resultCode,
                                                   recordTimeStamp,
                                                   properties,
                                                   childMessages,
                                                   procedure,
                                                   procedureGuid,
                                                   processId);
        // The System.Guid from the logger is wrapped in the protobuf Guid message so it can travel
        // back to the add-in.
        return Task.FromResult(new global::JALVIREX.AddIns.Protobufs.Guid(guid));
    }

    public override Task<global::JALVIREX.AddIns.Protobufs.Empty> LogMessageEnd(LogMessageEndMessage request,
                                                                           ServerCallContext context)
    {
        var (guid, message, level, resultCode, properties) = request;

        // Closes an entry by its guid; what happens with an unknown guid is up to the logger.
        _logger.LogMessageEnd(guid, message, level, resultCode, properties);

        return Task.FromResult(Empty);
    }

    private readonly ILogger _logger;
    private readonly IProtobufFactory _protobufFactory;
}
