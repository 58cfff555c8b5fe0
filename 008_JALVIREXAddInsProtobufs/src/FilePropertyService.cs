#pragma warning disable 0414, 1591
#region Designer generated code

using grpc = global::Grpc.Core;

namespace JALVIREX.AddIns.Protobufs {
  /// <summary>
  ///The File Property Service provides all required methods for
  ///querying and updating file-specific properties.
  /// </summary>
  public static class FilePropertyService
  {
    static readonly string __ServiceName = "JALVIREX.AddIns.Protobufs.FilePropertyService";

    static void __Helper_SerializeMessage(global::Google.Protobuf.IMessage message, grpc::SerializationContext context)
    {
      #if !GRPC_DISABLE_PROTOBUF_BUFFER_SERIALIZATION
      if (message is global::Google.Protobuf.IBufferMessage)
      {
        context.SetPayloadLength(message.CalculateSize());
        global::Google.Protobuf.MessageExtensions.WriteTo(message, context.GetBufferWriter());
        context.Complete();
        return;
      }
      #endif
      context.Complete(global::Google.Protobuf.MessageExtensions.ToByteArray(message));
    }

    static class __Helper_MessageCache<T>
    {
      public static readonly bool IsBufferMessage = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Google.Protobuf.IBufferMessage)).IsAssignableFrom(typeof(T));
    }

    static T __Helper_DeserializeMessage<T>(grpc::DeserializationContext context, global::Google.Protobuf.MessageParser<T> parser) where T : global::Google.Protobuf.IMessage<T>
    {
      #if !GRPC_DISABLE_PROTOBUF_BUFFER_SERIALIZATION
      if (__Helper_MessageCache<T>.IsBufferMessage)
      {
        return parser.ParseFrom(context.PayloadAsReadOnlySequence());
      }
      #endif
      return parser.ParseFrom(context.PayloadAsNewBuffer());
    }

    static readonly grpc::Marshaller<global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage> __Marshaller_JALVIREX_AddIns_Protobufs_FilePropertyServiceCustomConfigurationMessage = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage.Parser));
    static readonly grpc::Marshaller<global::JALVIREX.AddIns.Protobufs.Empty> __Marshaller_JALVIREX_AddIns_Protobufs_Empty = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::JALVIREX.AddIns.Protobufs.Empty.Parser));
    static readonly grpc::Marshaller<global::JALVIREX.AddIns.Protobufs.Bool> __Marshaller_JALVIREX_AddIns_Protobufs_Bool = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::JALVIREX.AddIns.Protobufs.Bool.Parser));
    static readonly grpc::Marshaller<global::JALVIREX.AddIns.Protobufs.GetFilePropertiesMessage> __Marshaller_JALVIREX_AddIns_Protobufs_GetFilePropertiesMessage = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::JALVIREX.AddIns.Protobufs.GetFilePropertiesMessage.Parser));
    static readonly grpc::Marshaller<global::JALVIREX.AddIns.Protobufs.GetFilePropertiesResult> __Marshaller_JALVIREX_AddIns_Protobufs_GetFilePropertiesResult = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::JALVIREX.AddIns.Protobufs.GetFilePropertiesResult.Parser));
    static readonly grpc::Marshaller<global::JALVIREX.AddIns.Protobufs.UpdateFilePropertiesMessage> __Marshaller_JALVIREX_AddIns_Protobufs_UpdateFilePropertiesMessage = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::JALVIREX.AddIns.Protobufs.UpdateFilePropertiesMessage.Parser));
    static readonly grpc::Marshaller<global::JALVIREX.AddIns.Protobufs.UpdateFilePropertiesResult> __Marshaller_JALVIREX_AddIns_Protobufs_UpdateFilePropertiesResult = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::JALVIREX.AddIns.Protobufs.UpdateFilePropertiesResult.Parser));
    static readonly grpc::Marshaller<global::JALVIREX.AddIns.Protobufs.GetFilePropertyDefinitionMessage> __Marshaller_JALVIREX_AddIns_Protobufs_GetFilePropertyDefinitionMessage = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::JALVIREX.AddIns.Protobufs.GetFilePropertyDefinitionMessage.Parser));
    static readonly grpc::Marshaller<global::JALVIREX.AddIns.Protobufs.FilePropertyDefinitionResult> __Marshaller_JALVIREX_AddIns_Protobufs_FilePropertyDefinitionResult = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::JALVIREX.AddIns.Protobufs.FilePropertyDefinitionResult.Parser));
    static readonly grpc::Marshaller<global::JALVIREX.AddIns.Protobufs.CreateCustomPropertyDefinitionMessage> __Marshaller_JALVIREX_AddIns_Protobufs_CreateCustomPropertyDefinitionMessage = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::JALVIREX.AddIns.Protobufs.CreateCustomPropertyDefinitionMessage.Parser));
    static readonly grpc::Marshaller<global::JALVIREX.AddIns.Protobufs.ThisPropertiesMessage> __Marshaller_JALVIREX_AddIns_Protobufs_ThisPropertiesMessage = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::JALVIREX.AddIns.Protobufs.ThisPropertiesMessage.Parser));

    static readonly grpc::Method<global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage, global::JALVIREX.AddIns.Protobufs.Empty> __Method_Initialize = new grpc::Method<global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage, global::JALVIREX.AddIns.Protobufs.Empty>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Initialize",
        __Marshaller_JALVIREX_AddIns_Protobufs_FilePropertyServiceCustomConfigurationMessage,
        __Marshaller_JALVIREX_AddIns_Protobufs_Empty);

    static readonly grpc::Method<global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage, global::JALVIREX.AddIns.Protobufs.Empty> __Method_UpdateCustomConfiguration = new grpc::Method<global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage, global::JALVIREX.AddIns.Protobufs.Empty>(
        grpc::MethodType.Unary,
        __ServiceName,
        "UpdateCustomConfiguration",
        __Marshaller_JALVIREX_AddIns_Protobufs_FilePropertyServiceCustomConfigurationMessage,
        __Marshaller_JALVIREX_AddIns_Protobufs_Empty);

    static readonly grpc::Method<global::JALVIREX.AddIns.Protobufs.Empty, global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage> __Method_GetCustomConfiguration = new grpc::Method<global::JALVIREX.AddIns.Protobufs.Empty, global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetCustomConfiguration",
        __Marshaller_JALVIREX_AddIns_Protobufs_Empty,
        __Marshaller_JALVIREX_AddIns_Protobufs_FilePropertyServiceCustomConfigurationMessage);

    static readonly grpc::Method<global::JALVIREX.AddIns.Protobufs.Empty, global::JALVIREX.AddIns.Protobufs.Bool> __Method_SupportsUpdate = new grpc::Method<global::JALVIREX.AddIns.Protobufs.Empty, global::JALVIREX.AddIns.Protobufs.Bool>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SupportsUpdate",
        __Marshaller_JALVIREX_AddIns_Protobufs_Empty,
        __Marshaller_JALVIREX_AddIns_Protobufs_Bool);

    static readonly grpc::Method<global::JALVIREX.AddIns.Protobufs.GetFilePropertiesMessage, global::JALVIREX.AddIns.Protobufs.GetFilePropertiesResult> __Method_GetFileProperties = new grpc::Method<global::JALVIREX.AddIns.Protobufs.GetFilePropertiesMessage, global::JALVIREX.AddIns.Protobufs.GetFilePropertiesResult>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetFileProperties",
        __Marshaller_JALVIREX_AddIns_Protobufs_GetFilePropertiesMessage,
        __Marshaller_JALVIREX_AddIns_Protobufs_GetFilePropertiesResult);

    static readonly grpc::Method<global::JALVIREX.AddIns.Protobufs.UpdateFilePropertiesMessage, global::JALVIREX.AddIns.Protobufs.UpdateFilePropertiesResult> __Method_UpdateFileProperties = new grpc::Method<global::JALVIREX.AddIns.Protobufs.UpdateFilePropertiesMessage, global::JALVIREX.AddIns.Protobufs.UpdateFilePropertiesResult>(
        grpc::MethodType.Unary,
        __ServiceName,
        "UpdateFileProperties",
        __Marshaller_JALVIREX_AddIns_Protobufs_UpdateFilePropertiesMessage,
        __Marshaller_JALVIREX_AddIns_Protobufs_UpdateFilePropertiesResult);

    static readonly grpc::Method<global::JALVIREX.AddIns.Protobufs.GetFilePropertyDefinitionMessage, global::JALVIREX.AddIns.Protobufs.FilePropertyDefinitionResult> __Method_GetFilePropertyDefinition = new grpc::Method<global::JALVIREX.AddIns.Protobufs.GetFilePropertyDefinitionMessage, global::JALVIREX.AddIns.Protobufs.FilePropertyDefinitionResult>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetFilePropertyDefinition",
        __Marshaller_JALVIREX_AddIns_Protobufs_GetFilePropertyDefinitionMessage,
        __Marshaller_JALVIREX_AddIns_Protobufs_FilePropertyDefinitionResult);

    static readonly grpc::Method<global::JALVIREX.AddIns.Protobufs.CreateCustomPropertyDefinitionMessage, global::JALVIREX.AddIns.Protobufs.FilePropertyDefinitionResult> __Method_CreateCustomPropertyDefinition = new grpc::Method<global::JALVIREX.AddIns.Protobufs.CreateCustomPropertyDefinitionMessage, global::JALVIREX.AddIns.Protobufs.FilePropertyDefinitionResult>(
        grpc::MethodType.Unary,
        __ServiceName,
        "CreateCustomPropertyDefinition",
        __Marshaller_JALVIREX_AddIns_Protobufs_CreateCustomPropertyDefinitionMessage,
        __Marshaller_JALVIREX_AddIns_Protobufs_FilePropertyDefinitionResult);

    static readonly grpc::Method<global::JALVIREX.AddIns.Protobufs.ThisPropertiesMessage, global::JALVIREX.AddIns.Protobufs.Empty> __Method_SetProperties = new grpc::Method<global::JALVIREX.AddIns.Protobufs.ThisPropertiesMessage, global::JALVIREX.AddIns.Protobufs.Empty>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetProperties",
        __Marshaller_JALVIREX_AddIns_Protobufs_ThisPropertiesMessage,
        __Marshaller_JALVIREX_AddIns_Protobufs_Empty);

    static readonly grpc::Method<global::JALVIREX.AddIns.Protobufs.ThisPropertiesMessage, global::JALVIREX.AddIns.Protobufs.Empty> __Method_UpdateProperties = new grpc::Method<global::JALVIREX.AddIns.Protobufs.ThisPropertiesMessage, global::JALVIREX.AddIns.Protobufs.Empty>(
        grpc::MethodType.Unary,
        __ServiceName,
        "UpdateProperties",
        __Marshaller_JALVIREX_AddIns_Protobufs_ThisPropertiesMessage,
        __Marshaller_JALVIREX_AddIns_Protobufs_Empty);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      get { return global::JALVIREX.AddIns.Protobufs.FilePropertyServiceReflection.Descriptor.Services[0]; }
    }

    /// <summary>Base class for server-side implementations of FilePropertyService</summary>
    [grpc::BindServiceMethod(typeof(FilePropertyService), "BindService")]
    public abstract class FilePropertyServiceBase
    {
      /// <summary>
      ///Call once after connection creation.
      ///TenantId, User, Role are provided via request headers.
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::JALVIREX.AddIns.Protobufs.Empty> Initialize(global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      ///Call once after connection creation if UpdateServerAddIn() is called.
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::JALVIREX.AddIns.Protobufs.Empty> UpdateCustomConfiguration(global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      ///Call once after connection creation to obtain possible custom configuration attribute;
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage> GetCustomConfiguration(global::JALVIREX.AddIns.Protobufs.Empty request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      ///When returning true, a properties cannot only be read, but also updated 
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::JALVIREX.AddIns.Protobufs.Bool> SupportsUpdate(global::JALVIREX.AddIns.Protobufs.Empty request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      ///Is called to get (factual data-related) file properties
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::JALVIREX.AddIns.Protobufs.GetFilePropertiesResult> GetFileProperties(global::JALVIREX.AddIns.Protobufs.GetFilePropertiesMessage request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      ///Is called to update the custom (non factual) properties of that file
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::JALVIREX.AddIns.Protobufs.UpdateFilePropertiesResult> UpdateFileProperties(global::JALVIREX.AddIns.Protobufs.UpdateFilePropertiesMessage request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      ///Is called to get the definition of a file property
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::JALVIREX.AddIns.Protobufs.FilePropertyDefinitionResult> GetFilePropertyDefinition(global::JALVIREX.AddIns.Protobufs.GetFilePropertyDefinitionMessage request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      ///Is called to create/add new property definition for custom property
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::JALVIREX.AddIns.Protobufs.FilePropertyDefinitionResult> CreateCustomPropertyDefinition(global::JALVIREX.AddIns.Protobufs.CreateCustomPropertyDefinitionMessage request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      ///Is called to store a collection of properties (and all its property sets entirely 
      ///as it is persited
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::JALVIREX.AddIns.Protobufs.Empty> SetProperties(global::JALVIREX.AddIns.Protobufs.ThisPropertiesMessage request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      ///Is called to update a collection of properties of that file. The client already read the properties, updated some or most of 
      ///them and call this method to store the updated (but also changed ones) or added). The modifed is set to server-side so that
      ///that the service handler can merge it with the current version.
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::JALVIREX.AddIns.Protobufs.Empty> UpdateProperties(global::JALVIREX.AddIns.Protobufs.ThisPropertiesMessage request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Client for FilePropertyService</summary>
    public class FilePropertyServiceClient : grpc::ClientBase<FilePropertyServiceClient>
    {
      /// <summary>Creates a new client for FilePropertyService</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      public FilePropertyServiceClient(grpc::ChannelBase channel) : base(channel)
      {
      }
      /// <summary>Creates a new client for FilePropertyService that uses a custom <c>CallInvoker</c>.</summary>
      /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
      public FilePropertyServiceClient(grpc::CallInvoker callInvoker) : base(callInvoker)
      {
      }
      /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
      protected FilePropertyServiceClient() : base()
      {
      }
      /// <summary>Protected constructor to allow creation of configured clients.</summary>
      /// <param name="configuration">The client configuration.</param>
      protected FilePropertyServiceClient(ClientBaseConfiguration configuration) : base(configuration)
      {
      }

      /// <summary>
      ///Call once after connection creation.
      ///TenantId, User, Role are provided via request headers.
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::JALVIREX.AddIns.Protobufs.Empty Initialize(global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return Initialize(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///Call once after connection creation.
      ///TenantId, User, Role are provided via request headers.
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::JALVIREX.AddIns.Protobufs.Empty Initialize(global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_Initialize, null, options, request);
      }
      /// <summary>
      ///Call once after connection creation.
      ///TenantId, User, Role are provided via request headers.
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::JALVIREX.AddIns.Protobufs.Empty> InitializeAsync(global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return InitializeAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///Call once after connection creation.
      ///TenantId, User, Role are provided via request headers.
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::JALVIREX.AddIns.Protobufs.Empty> InitializeAsync(global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_Initialize, null, options, request);
      }
      /// <summary>
      ///Call once after connection creation if UpdateServerAddIn() is called.
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::JALVIREX.AddIns.Protobufs.Empty UpdateCustomConfiguration(global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return UpdateCustomConfiguration(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///Call once after connection creation if UpdateServerAddIn() is called.
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::JALVIREX.AddIns.Protobufs.Empty UpdateCustomConfiguration(global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_UpdateCustomConfiguration, null, options, request);
      }
      /// <summary>
      ///Call once after connection creation if UpdateServerAddIn() is called.
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::JALVIREX.AddIns.Protobufs.Empty> UpdateCustomConfigurationAsync(global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return UpdateCustomConfigurationAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///Call once after connection creation if UpdateServerAddIn() is called.
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::JALVIREX.AddIns.Protobufs.Empty> UpdateCustomConfigurationAsync(global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_UpdateCustomConfiguration, null, options, request);
      }
      /// <summary>
      ///Call once after connection creation to obtain possible custom configuration attribute;
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage GetCustomConfiguration(global::JALVIREX.AddIns.Protobufs.Empty request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetCustomConfiguration(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///Call once after connection creation to obtain possible custom configuration attribute;
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage GetCustomConfiguration(global::JALVIREX.AddIns.Protobufs.Empty request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetCustomConfiguration, null, options, request);
      }
      /// <summary>
      ///Call once after connection creation to obtain possible custom configuration attribute;
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage> GetCustomConfigurationAsync(global::JALVIREX.AddIns.Protobufs.Empty request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetCustomConfigurationAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///Call once after connection creation to obtain possible custom configuration attribute;
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage> GetCustomConfigurationAsync(global::JALVIREX.AddIns.Protobufs.Empty request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetCustomConfiguration, null, options, request);
      }
      /// <summary>
      ///When returning true, a properties cannot only be read, but also updated 
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::JALVIREX.AddIns.Protobufs.Bool SupportsUpdate(global::JALVIREX.AddIns.Protobufs.Empty request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SupportsUpdate(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///When returning true, a properties cannot only be read, but also updated 
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::JALVIREX.AddIns.Protobufs.Bool SupportsUpdate(global::JALVIREX.AddIns.Protobufs.Empty request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_SupportsUpdate, null, options, request);
      }
      /// <summary>
      ///When returning true, a properties cannot only be read, but also updated 
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::JALVIREX.AddIns.Protobufs.Bool> SupportsUpdateAsync(global::JALVIREX.AddIns.Protobufs.Empty request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SupportsUpdateAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///When returning true, a properties cannot only be read, but also updated 
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::JALVIREX.AddIns.Protobufs.Bool> SupportsUpdateAsync(global::JALVIREX.AddIns.Protobufs.Empty request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_SupportsUpdate, null, options, request);
      }
      /// <summary>
      ///Is called to get (factual data-related) file properties
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::JALVIREX.AddIns.Protobufs.GetFilePropertiesResult GetFileProperties(global::JALVIREX.AddIns.Protobufs.GetFilePropertiesMessage request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetFileProperties(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///Is called to get (factual data-related) file properties
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::JALVIREX.AddIns.Protobufs.GetFilePropertiesResult GetFileProperties(global::JALVIREX.AddIns.Protobufs.GetFilePropertiesMessage request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetFileProperties, null, options, request);
      }
      /// <summary>
      ///Is called to get (factual data-related) file properties
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::JALVIREX.AddIns.Protobufs.GetFilePropertiesResult> GetFilePropertiesAsync(global::JALVIREX.AddIns.Protobufs.GetFilePropertiesMessage request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetFilePropertiesAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///Is called to get (factual data-related) file properties
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::JALVIREX.AddIns.Protobufs.GetFilePropertiesResult> GetFilePropertiesAsync(global::JALVIREX.AddIns.Protobufs.GetFilePropertiesMessage request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetFileProperties, null, options, request);
      }
      /// <summary>
      ///Is called to update the custom (non factual) properties of that file
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::JALVIREX.AddIns.Protobufs.UpdateFilePropertiesResult UpdateFileProperties(global::JALVIREX.AddIns.Protobufs.UpdateFilePropertiesMessage request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return UpdateFileProperties(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///Is called to update the custom (non factual) properties of that file
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::JALVIREX.AddIns.Protobufs.UpdateFilePropertiesResult UpdateFileProperties(global::JALVIREX.AddIns.Protobufs.UpdateFilePropertiesMessage request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_UpdateFileProperties, null, options, request);
      }
      /// <summary>
      ///Is called to update the custom (non factual) properties of that file
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::JALVIREX.AddIns.Protobufs.UpdateFilePropertiesResult> UpdateFilePropertiesAsync(global::JALVIREX.AddIns.Protobufs.UpdateFilePropertiesMessage request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return UpdateFilePropertiesAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///Is called to update the custom (non factual) properties of that file
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::JALVIREX.AddIns.Protobufs.UpdateFilePropertiesResult> UpdateFilePropertiesAsync(global::JALVIREX.AddIns.Protobufs.UpdateFilePropertiesMessage request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_UpdateFileProperties, null, options, request);
      }
      /// <summary>
      ///Is called to get the definition of a file property
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::JALVIREX.AddIns.Protobufs.FilePropertyDefinitionResult GetFilePropertyDefinition(global::JALVIREX.AddIns.Protobufs.GetFilePropertyDefinitionMessage request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetFilePropertyDefinition(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///Is called to get the definition of a file property
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::JALVIREX.AddIns.Protobufs.FilePropertyDefinitionResult GetFilePropertyDefinition(global::JALVIREX.AddIns.Protobufs.GetFilePropertyDefinitionMessage request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetFilePropertyDefinition, null, options, request);
      }
      /// <summary>
      ///Is called to get the definition of a file property
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::JALVIREX.AddIns.Protobufs.FilePropertyDefinitionResult> GetFilePropertyDefinitionAsync(global::JALVIREX.AddIns.Protobufs.GetFilePropertyDefinitionMessage request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetFilePropertyDefinitionAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///Is called to get the definition of a file property
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::JALVIREX.AddIns.Protobufs.FilePropertyDefinitionResult> GetFilePropertyDefinitionAsync(global::JALVIREX.AddIns.Protobufs.GetFilePropertyDefinitionMessage request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetFilePropertyDefinition, null, options, request);
      }
      /// <summary>
      ///Is called to create/add new property definition for custom property
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::JALVIREX.AddIns.Protobufs.FilePropertyDefinitionResult CreateCustomPropertyDefinition(global::JALVIREX.AddIns.Protobufs.CreateCustomPropertyDefinitionMessage request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return CreateCustomPropertyDefinition(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///Is called to create/add new property definition for custom property
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::JALVIREX.AddIns.Protobufs.FilePropertyDefinitionResult CreateCustomPropertyDefinition(global::JALVIREX.AddIns.Protobufs.CreateCustomPropertyDefinitionMessage request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_CreateCustomPropertyDefinition, null, options, request);
      }
      /// <summary>
      ///Is called to create/add new property definition for custom property
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::JALVIREX.AddIns.Protobufs.FilePropertyDefinitionResult> CreateCustomPropertyDefinitionAsync(global::JALVIREX.AddIns.Protobufs.CreateCustomPropertyDefinitionMessage request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return CreateCustomPropertyDefinitionAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///Is called to create/add new property definition for custom property
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::JALVIREX.AddIns.Protobufs.FilePropertyDefinitionResult> CreateCustomPropertyDefinitionAsync(global::JALVIREX.AddIns.Protobufs.CreateCustomPropertyDefinitionMessage request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_CreateCustomPropertyDefinition, null, options, request);
      }
      /// <summary>
      ///Is called to store a collection of properties (and all its property sets entirely 
      ///as it is persited
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::JALVIREX.AddIns.Protobufs.Empty SetProperties(global::JALVIREX.AddIns.Protobufs.ThisPropertiesMessage request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetProperties(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///Is called to store a collection of properties (and all its property sets entirely 
      ///as it is persited
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::JALVIREX.AddIns.Protobufs.Empty SetProperties(global::JALVIREX.AddIns.Protobufs.ThisPropertiesMessage request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_SetProperties, null, options, request);
      }
      /// <summary>
      ///Is called to store a collection of properties (and all its property sets entirely 
      ///as it is persited
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::JALVIREX.AddIns.Protobufs.Empty> SetPropertiesAsync(global::JALVIREX.AddIns.Protobufs.ThisPropertiesMessage request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetPropertiesAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///Is called to store a collection of properties (and all its property sets entirely 
      ///as it is persited
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::JALVIREX.AddIns.Protobufs.Empty> SetPropertiesAsync(global::JALVIREX.AddIns.Protobufs.ThisPropertiesMessage request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_SetProperties, null, options, request);
      }
      /// <summary>
      ///Is called to update a collection of properties of that file. The client already read the properties, updated some or most of 
      ///them and call this method to store the updated (but also changed ones) or added). The modifed is set to server-side so that
      ///that the service handler can merge it with the current version.
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::JALVIREX.AddIns.Protobufs.Empty UpdateProperties(global::JALVIREX.AddIns.Protobufs.ThisPropertiesMessage request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return UpdateProperties(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///Is called to update a collection of properties of that file. The client already read the properties, updated some or most of 
      ///them and call this method to store the updated (but also changed ones) or added). The modifed is set to server-side so that
      ///that the service handler can merge it with the current version.
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::JALVIREX.AddIns.Protobufs.Empty UpdateProperties(global::JALVIREX.AddIns.Protobufs.ThisPropertiesMessage request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_UpdateProperties, null, options, request);
      }
      /// <summary>
      ///Is called to update a collection of properties of that file. The client already read the properties, updated some or most of 
      ///them and call this method to store the updated (but also changed ones) or added). The modifed is set to server-side so that
      ///that the service handler can merge it with the current version.
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::JALVIREX.AddIns.Protobufs.Empty> UpdatePropertiesAsync(global::JALVIREX.AddIns.Protobufs.ThisPropertiesMessage request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return UpdatePropertiesAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      ///Is called to update a collection of properties of that file. The client already read the properties, updated some or most of 
      ///them and call this method to store the updated (but also changed ones) or added). The modifed is set to server-side so that
      ///that the service handler can merge it with the current version.
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::JALVIREX.AddIns.Protobufs.Empty> UpdatePropertiesAsync(global::JALVIREX.AddIns.Protobufs.ThisPropertiesMessage request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_UpdateProperties, null, options, request);
      }
      /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
      protected override FilePropertyServiceClient NewInstance(ClientBaseConfiguration configuration)
      {
        return new FilePropertyServiceClient(configuration);
      }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(FilePropertyServiceBase serviceImpl)
    {
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_Initialize, serviceImpl.Initialize)
          .AddMethod(__Method_UpdateCustomConfiguration, serviceImpl.UpdateCustomConfiguration)
          .AddMethod(__Method_GetCustomConfiguration, serviceImpl.GetCustomConfiguration)
          .AddMethod(__Method_SupportsUpdate, serviceImpl.SupportsUpdate)
          .AddMethod(__Method_GetFileProperties, serviceImpl.GetFileProperties)
          .AddMethod(__Method_UpdateFileProperties, serviceImpl.UpdateFileProperties)
          .AddMethod(__Method_GetFilePropertyDefinition, serviceImpl.GetFilePropertyDefinition)
          .AddMethod(__Method_CreateCustomPropertyDefinition, serviceImpl.CreateCustomPropertyDefinition)
          .AddMethod(__Method_SetProperties, serviceImpl.SetProperties)
          .AddMethod(__Method_UpdateProperties, serviceImpl.UpdateProperties).Build();
    }

    /// <summary>Register service method with a service binder with or without implementation. Useful when customizing the service binding logic.
    /// Note: this method is part of an experimental API that can change or be removed without any prior notice.</summary>
    /// <param name="serviceBinder">Service methods will be bound by calling <c>AddMethod</c> on this object.</param>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static void BindService(grpc::ServiceBinderBase serviceBinder, FilePropertyServiceBase serviceImpl)
    {
      serviceBinder.AddMethod(__Method_Initialize, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage, global::JALVIREX.AddIns.Protobufs.Empty>(serviceImpl.Initialize));
      serviceBinder.AddMethod(__Method_UpdateCustomConfiguration, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage, global::JALVIREX.AddIns.Protobufs.Empty>(serviceImpl.UpdateCustomConfiguration));
      serviceBinder.AddMethod(__Method_GetCustomConfiguration, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::JALVIREX.AddIns.Protobufs.Empty, global::JALVIREX.AddIns.Protobufs.FilePropertyServiceCustomConfigurationMessage>(serviceImpl.GetCustomConfiguration));
      serviceBinder.AddMethod(__Method_SupportsUpdate, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::JALVIREX.AddIns.Protobufs.Empty, global::JALVIREX.AddIns.Protobufs.Bool>(serviceImpl.SupportsUpdate));
      serviceBinder.AddMethod(__Method_GetFileProperties, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::JALVIREX.AddIns.Protobufs.GetFilePropertiesMessage, global::JALVIREX.AddIns.Protobufs.GetFilePropertiesResult>(serviceImpl.GetFileProperties));
      serviceBinder.AddMethod(__Method_UpdateFileProperties, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::JALVIREX.AddIns.Protobufs.UpdateFilePropertiesMessage, global::JALVIREX.AddIns.Protobufs.UpdateFilePropertiesResult>(serviceImpl.UpdateFileProperties));
      serviceBinder.AddMethod(__Method_GetFilePropertyDefinition, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::JALVIREX.AddIns.Protobufs.GetFilePropertyDefinitionMessage, global::JALVIREX.AddIns.Protobufs.FilePropertyDefinitionResult>(serviceImpl.GetFilePropertyDefinition));
      serviceBinder.AddMethod(__Method_CreateCustomPropertyDefinition, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::JALVIREX.AddIns.Protobufs.CreateCustomPropertyDefinitionMessage, global::JALVIREX.AddIns.Protobufs.FilePropertyDefinitionResult>(serviceImpl.CreateCustomPropertyDefinition));
      serviceBinder.AddMethod(__Method_SetProperties, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::JALVIREX.AddIns.Protobufs.ThisPropertiesMessage, global::JALVIREX.AddIns.Protobufs.Empty>(serviceImpl.SetProperties));
      serviceBinder.AddMethod(__Method_UpdateProperties, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::JALVIREX.AddIns.Protobufs.ThisPropertiesMessage, global::JALVIREX.AddIns.Protobufs.Empty>(serviceImpl.UpdateProperties));
    }

  }
}
#endregion
