using Google.Protobuf;
using Grpc.Core;
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace JALVIREX.AddIns.Protobufs
{
    public static class FileOperationProviderConfiguration
    {
        private const string GeneratorName = "grpc_csharp_plugin";

        private static readonly string __ServiceName = "JALVIREX.AddIns.Protobufs.FileOperationProviderConfiguration";

        #region Helpers

        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static void __Helper_SerializeMessage(IMessage message, SerializationContext context)
        {
            if (message is IBufferMessage)
            {
                context.SetPayloadLength(message.CalculateSize());
                MessageExtensions.WriteTo(message, context.GetBufferWriter());
                context.Complete();
                return;
            }
            context.Complete(MessageExtensions.ToByteArray(message));
        }

        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static T __Helper_DeserializeMessage<T>(DeserializationContext context, MessageParser<T> parser) where T : IMessage<T>
        {
            if (__Helper_MessageCache<T>.IsBufferMessage)
            {
                return parser.ParseFrom(context.PayloadAsReadOnlySequence());
            }
            return parser.ParseFrom(context.PayloadAsNewBuffer());
        }

        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static class __Helper_MessageCache<T>
        {
            public static readonly bool IsBufferMessage = IntrospectionExtensions.GetTypeInfo(typeof(IBufferMessage)).IsAssignableFrom(typeof(T));
        }

        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static Marshaller<T> CreateMarshaller<T>(MessageParser<T> parser) where T : class, IMessage<T>
        {
            return Marshallers.Create<T>(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, parser));
        }

        #endregion

        #region Marshallers

        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Marshaller<Empty> __Marshaller_JALVIREX_AddIns_Protobufs_Empty = CreateMarshaller(Empty.Parser);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Marshaller<String> __Marshaller_JALVIREX_AddIns_Protobufs_String = CreateMarshaller(String.Parser);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Marshaller<Bytes> __Marshaller_JALVIREX_AddIns_Protobufs_Bytes = CreateMarshaller(Bytes.Parser);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Marshaller<EnabledStatusCfg> __Marshaller_JALVIREX_AddIns_Protobufs_EnabledStatusCfg = CreateMarshaller(EnabledStatusCfg.Parser);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Marshaller<IntegerCfg> __Marshaller_JALVIREX_AddIns_Protobufs_IntegerCfg = CreateMarshaller(IntegerCfg.Parser);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Marshaller<BoolCfg> __Marshaller_JALVIREX_AddIns_Protobufs_BoolCfg = CreateMarshaller(BoolCfg.Parser);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Marshaller<ProviderProperty> __Marshaller_JALVIREX_AddIns_Protobufs_ProviderProperty = CreateMarshaller(ProviderProperty.Parser);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Marshaller<ProcessesTypeCfg> __Marshaller_JALVIREX_AddIns_Protobufs_ProcessesTypeCfg = CreateMarshaller(ProcessesTypeCfg.Parser);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Marshaller<Bool> __Marshaller_JALVIREX_AddIns_Protobufs_Bool = CreateMarshaller(Bool.Parser);

        #endregion

        #region Methods

        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Method<Empty, String> __Method_UniqueId = new Method<Empty, String>(MethodType.Unary, __ServiceName, "UniqueId", __Marshaller_JALVIREX_AddIns_Protobufs_Empty, __Marshaller_JALVIREX_AddIns_Protobufs_String);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Method<Empty, String> __Method_DisplayName = new Method<Empty, String>(MethodType.Unary, __ServiceName, "DisplayName", __Marshaller_JALVIREX_AddIns_Protobufs_Empty, __Marshaller_JALVIREX_AddIns_Protobufs_String);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Method<Empty, Bytes> __Method_Icon = new Method<Empty, Bytes>(MethodType.Unary, __ServiceName, "Icon", __Marshaller_JALVIREX_AddIns_Protobufs_Empty, __Marshaller_JALVIREX_AddIns_Protobufs_Bytes);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Method<Empty, EnabledStatusCfg> __Method_Enabled = new Method<Empty, EnabledStatusCfg>(MethodType.Unary, __ServiceName, "Enabled", __Marshaller_JALVIREX_AddIns_Protobufs_Empty, __Marshaller_JALVIREX_AddIns_Protobufs_EnabledStatusCfg);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Method<Empty, IntegerCfg> __Method_Instances = new Method<Empty, IntegerCfg>(MethodType.Unary, __ServiceName, "Instances", __Marshaller_JALVIREX_AddIns_Protobufs_Empty, __Marshaller_JALVIREX_AddIns_Protobufs_IntegerCfg);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Method<Empty, BoolCfg> __Method_LoadOnDemand = new Method<Empty, BoolCfg>(MethodType.Unary, __ServiceName, "LoadOnDemand", __Marshaller_JALVIREX_AddIns_Protobufs_Empty, __Marshaller_JALVIREX_AddIns_Protobufs_BoolCfg);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Method<Empty, IntegerCfg> __Method_UnloadAfterMinutesOfInactivity = new Method<Empty, IntegerCfg>(MethodType.Unary, __ServiceName, "UnloadAfterMinutesOfInactivity", __Marshaller_JALVIREX_AddIns_Protobufs_Empty, __Marshaller_JALVIREX_AddIns_Protobufs_IntegerCfg);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Method<Empty, BoolCfg> __Method_ShowAboutInfo = new Method<Empty, BoolCfg>(MethodType.Unary, __ServiceName, "ShowAboutInfo", __Marshaller_JALVIREX_AddIns_Protobufs_Empty, __Marshaller_JALVIREX_AddIns_Protobufs_BoolCfg);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Method<Empty, String> __Method_Version = new Method<Empty, String>(MethodType.Unary, __ServiceName, "Version", __Marshaller_JALVIREX_AddIns_Protobufs_Empty, __Marshaller_JALVIREX_AddIns_Protobufs_String);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Method<Empty, Bytes> __Method_BrandLogo = new Method<Empty, Bytes>(MethodType.Unary, __ServiceName, "BrandLogo", __Marshaller_JALVIREX_AddIns_Protobufs_Empty, __Marshaller_JALVIREX_AddIns_Protobufs_Bytes);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Method<Empty, String> __Method_ReleaseInfo = new Method<Empty, String>(MethodType.Unary, __ServiceName, "ReleaseInfo", __Marshaller_JALVIREX_AddIns_Protobufs_Empty, __Marshaller_JALVIREX_AddIns_Protobufs_String);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Method<Empty, String> __Method_Copyright = new Method<Empty, String>(MethodType.Unary, __ServiceName, "Copyright", __Marshaller_JALVIREX_AddIns_Protobufs_Empty, __Marshaller_JALVIREX_AddIns_Protobufs_String);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Method<Empty, String> __Method_LicenseInfoSource = new Method<Empty, String>(MethodType.Unary, __ServiceName, "LicenseInfoSource", __Marshaller_JALVIREX_AddIns_Protobufs_Empty, __Marshaller_JALVIREX_AddIns_Protobufs_String);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Method<Empty, String> __Method_Credits = new Method<Empty, String>(MethodType.Unary, __ServiceName, "Credits", __Marshaller_JALVIREX_AddIns_Protobufs_Empty, __Marshaller_JALVIREX_AddIns_Protobufs_String);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Method<Empty, ProviderProperty> __Method_Properties = new Method<Empty, ProviderProperty>(MethodType.ServerStreaming, __ServiceName, "Properties", __Marshaller_JALVIREX_AddIns_Protobufs_Empty, __Marshaller_JALVIREX_AddIns_Protobufs_ProviderProperty);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Method<Empty, ProcessesTypeCfg> __Method_Processes = new Method<Empty, ProcessesTypeCfg>(MethodType.Unary, __ServiceName, "Processes", __Marshaller_JALVIREX_AddIns_Protobufs_Empty, __Marshaller_JALVIREX_AddIns_Protobufs_ProcessesTypeCfg);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Method<Empty, Bool> __Method_FileReferenceServiceConfigurationIsNull = new Method<Empty, Bool>(MethodType.Unary, __ServiceName, "FileReferenceServiceConfigurationIsNull", __Marshaller_JALVIREX_AddIns_Protobufs_Empty, __Marshaller_JALVIREX_AddIns_Protobufs_Bool);
        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        private static readonly Method<Empty, Bool> __Method_FilePropertyServiceConfigurationIsNull = new Method<Empty, Bool>(MethodType.Unary, __ServiceName, "FilePropertyServiceConfigurationIsNull", __Marshaller_JALVIREX_AddIns_Protobufs_Empty, __Marshaller_JALVIREX_AddIns_Protobufs_Bool);

        #endregion

        public static Google.Protobuf.Reflection.ServiceDescriptor Descriptor
        {
            get { return FileOperationProviderConfigurationReflection.Descriptor.Services[0]; }
        }

        [BindServiceMethod(typeof(FileOperationProviderConfiguration), "BindService")]
        public abstract class FileOperationProviderConfigurationBase
        {
            private static RpcException Unimplemented()
            {
                return new RpcException(new Status(StatusCode.Unimplemented, ""));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Task<String> UniqueId(Empty request, ServerCallContext context)
            {
                throw Unimplemented();
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Task<String> DisplayName(Empty request, ServerCallContext context)
            {
                throw Unimplemented();
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Task<Bytes> Icon(Empty request, ServerCallContext context)
            {
                throw Unimplemented();
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Task<EnabledStatusCfg> Enabled(Empty request, ServerCallContext context)
            {
                throw Unimplemented();
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Task<IntegerCfg> Instances(Empty request, ServerCallContext context)
            {
                throw Unimplemented();
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Task<BoolCfg> LoadOnDemand(Empty request, ServerCallContext context)
            {
                throw Unimplemented();
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Task<IntegerCfg> UnloadAfterMinutesOfInactivity(Empty request, ServerCallContext context)
            {
                throw Unimplemented();
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Task<BoolCfg> ShowAboutInfo(Empty request, ServerCallContext context)
            {
                throw Unimplemented();
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Task<String> Version(Empty request, ServerCallContext context)
            {
                throw Unimplemented();
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Task<Bytes> BrandLogo(Empty request, ServerCallContext context)
            {
                throw Unimplemented();
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Task<String> ReleaseInfo(Empty request, ServerCallContext context)
            {
                throw Unimplemented();
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Task<String> Copyright(Empty request, ServerCallContext context)
            {
                throw Unimplemented();
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Task<String> LicenseInfoSource(Empty request, ServerCallContext context)
            {
                throw Unimplemented();
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Task<String> Credits(Empty request, ServerCallContext context)
            {
                throw Unimplemented();
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Task Properties(Empty request, IServerStreamWriter<ProviderProperty> responseStream, ServerCallContext context)
            {
                throw Unimplemented();
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Task<ProcessesTypeCfg> Processes(Empty request, ServerCallContext context)
            {
                throw Unimplemented();
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Task<Bool> FileReferenceServiceConfigurationIsNull(Empty request, ServerCallContext context)
            {
                throw Unimplemented();
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Task<Bool> FilePropertyServiceConfigurationIsNull(Empty request, ServerCallContext context)
            {
                throw Unimplemented();
            }
        }

        public class FileOperationProviderConfigurationClient : ClientBase<FileOperationProviderConfigurationClient>
        {
            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public FileOperationProviderConfigurationClient(ChannelBase channel) : base(channel)
            {
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public FileOperationProviderConfigurationClient(CallInvoker callInvoker) : base(callInvoker)
            {
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            protected FileOperationProviderConfigurationClient() : base()
            {
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            protected FileOperationProviderConfigurationClient(ClientBaseConfiguration configuration) : base(configuration)
            {
            }

            private static CallOptions Options(Metadata headers, DateTime? deadline, CancellationToken cancellationToken)
            {
                return new CallOptions(headers, deadline, cancellationToken);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual String UniqueId(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return UniqueId(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual String UniqueId(Empty request, CallOptions options)
            {
                return CallInvoker.BlockingUnaryCall(__Method_UniqueId, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<String> UniqueIdAsync(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return UniqueIdAsync(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<String> UniqueIdAsync(Empty request, CallOptions options)
            {
                return CallInvoker.AsyncUnaryCall(__Method_UniqueId, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual String DisplayName(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return DisplayName(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual String DisplayName(Empty request, CallOptions options)
            {
                return CallInvoker.BlockingUnaryCall(__Method_DisplayName, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<String> DisplayNameAsync(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return DisplayNameAsync(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<String> DisplayNameAsync(Empty request, CallOptions options)
            {
                return CallInvoker.AsyncUnaryCall(__Method_DisplayName, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Bytes Icon(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return Icon(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Bytes Icon(Empty request, CallOptions options)
            {
                return CallInvoker.BlockingUnaryCall(__Method_Icon, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<Bytes> IconAsync(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return IconAsync(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<Bytes> IconAsync(Empty request, CallOptions options)
            {
                return CallInvoker.AsyncUnaryCall(__Method_Icon, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual EnabledStatusCfg Enabled(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return Enabled(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual EnabledStatusCfg Enabled(Empty request, CallOptions options)
            {
                return CallInvoker.BlockingUnaryCall(__Method_Enabled, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<EnabledStatusCfg> EnabledAsync(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return EnabledAsync(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<EnabledStatusCfg> EnabledAsync(Empty request, CallOptions options)
            {
                return CallInvoker.AsyncUnaryCall(__Method_Enabled, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual IntegerCfg Instances(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return Instances(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual IntegerCfg Instances(Empty request, CallOptions options)
            {
                return CallInvoker.BlockingUnaryCall(__Method_Instances, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<IntegerCfg> InstancesAsync(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return InstancesAsync(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<IntegerCfg> InstancesAsync(Empty request, CallOptions options)
            {
                return CallInvoker.AsyncUnaryCall(__Method_Instances, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual BoolCfg LoadOnDemand(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return LoadOnDemand(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual BoolCfg LoadOnDemand(Empty request, CallOptions options)
            {
                return CallInvoker.BlockingUnaryCall(__Method_LoadOnDemand, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<BoolCfg> LoadOnDemandAsync(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return LoadOnDemandAsync(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<BoolCfg> LoadOnDemandAsync(Empty request, CallOptions options)
            {
                return CallInvoker.AsyncUnaryCall(__Method_LoadOnDemand, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual IntegerCfg UnloadAfterMinutesOfInactivity(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return UnloadAfterMinutesOfInactivity(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual IntegerCfg UnloadAfterMinutesOfInactivity(Empty request, CallOptions options)
            {
                return CallInvoker.BlockingUnaryCall(__Method_UnloadAfterMinutesOfInactivity, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<IntegerCfg> UnloadAfterMinutesOfInactivityAsync(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return UnloadAfterMinutesOfInactivityAsync(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<IntegerCfg> UnloadAfterMinutesOfInactivityAsync(Empty request, CallOptions options)
            {
                return CallInvoker.AsyncUnaryCall(__Method_UnloadAfterMinutesOfInactivity, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual BoolCfg ShowAboutInfo(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return ShowAboutInfo(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual BoolCfg ShowAboutInfo(Empty request, CallOptions options)
            {
                return CallInvoker.BlockingUnaryCall(__Method_ShowAboutInfo, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<BoolCfg> ShowAboutInfoAsync(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return ShowAboutInfoAsync(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<BoolCfg> ShowAboutInfoAsync(Empty request, CallOptions options)
            {
                return CallInvoker.AsyncUnaryCall(__Method_ShowAboutInfo, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual String Version(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return Version(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual String Version(Empty request, CallOptions options)
            {
                return CallInvoker.BlockingUnaryCall(__Method_Version, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<String> VersionAsync(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return VersionAsync(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<String> VersionAsync(Empty request, CallOptions options)
            {
                return CallInvoker.AsyncUnaryCall(__Method_Version, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Bytes BrandLogo(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return BrandLogo(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Bytes BrandLogo(Empty request, CallOptions options)
            {
                return CallInvoker.BlockingUnaryCall(__Method_BrandLogo, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<Bytes> BrandLogoAsync(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return BrandLogoAsync(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<Bytes> BrandLogoAsync(Empty request, CallOptions options)
            {
                return CallInvoker.AsyncUnaryCall(__Method_BrandLogo, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual String ReleaseInfo(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return ReleaseInfo(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual String ReleaseInfo(Empty request, CallOptions options)
            {
                return CallInvoker.BlockingUnaryCall(__Method_ReleaseInfo, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<String> ReleaseInfoAsync(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return ReleaseInfoAsync(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<String> ReleaseInfoAsync(Empty request, CallOptions options)
            {
                return CallInvoker.AsyncUnaryCall(__Method_ReleaseInfo, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual String Copyright(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return Copyright(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual String Copyright(Empty request, CallOptions options)
            {
                return CallInvoker.BlockingUnaryCall(__Method_Copyright, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<String> CopyrightAsync(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return CopyrightAsync(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<String> CopyrightAsync(Empty request, CallOptions options)
            {
                return CallInvoker.AsyncUnaryCall(__Method_Copyright, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual String LicenseInfoSource(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return LicenseInfoSource(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual String LicenseInfoSource(Empty request, CallOptions options)
            {
                return CallInvoker.BlockingUnaryCall(__Method_LicenseInfoSource, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<String> LicenseInfoSourceAsync(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return LicenseInfoSourceAsync(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<String> LicenseInfoSourceAsync(Empty request, CallOptions options)
            {
                return CallInvoker.AsyncUnaryCall(__Method_LicenseInfoSource, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual String Credits(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return Credits(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual String Credits(Empty request, CallOptions options)
            {
                return CallInvoker.BlockingUnaryCall(__Method_Credits, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<String> CreditsAsync(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return CreditsAsync(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<String> CreditsAsync(Empty request, CallOptions options)
            {
                return CallInvoker.AsyncUnaryCall(__Method_Credits, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncServerStreamingCall<ProviderProperty> Properties(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return Properties(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncServerStreamingCall<ProviderProperty> Properties(Empty request, CallOptions options)
            {
                return CallInvoker.AsyncServerStreamingCall(__Method_Properties, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual ProcessesTypeCfg Processes(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return Processes(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual ProcessesTypeCfg Processes(Empty request, CallOptions options)
            {
                return CallInvoker.BlockingUnaryCall(__Method_Processes, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<ProcessesTypeCfg> ProcessesAsync(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return ProcessesAsync(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<ProcessesTypeCfg> ProcessesAsync(Empty request, CallOptions options)
            {
                return CallInvoker.AsyncUnaryCall(__Method_Processes, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Bool FileReferenceServiceConfigurationIsNull(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return FileReferenceServiceConfigurationIsNull(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Bool FileReferenceServiceConfigurationIsNull(Empty request, CallOptions options)
            {
                return CallInvoker.BlockingUnaryCall(__Method_FileReferenceServiceConfigurationIsNull, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<Bool> FileReferenceServiceConfigurationIsNullAsync(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return FileReferenceServiceConfigurationIsNullAsync(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<Bool> FileReferenceServiceConfigurationIsNullAsync(Empty request, CallOptions options)
            {
                return CallInvoker.AsyncUnaryCall(__Method_FileReferenceServiceConfigurationIsNull, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Bool FilePropertyServiceConfigurationIsNull(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return FilePropertyServiceConfigurationIsNull(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual Bool FilePropertyServiceConfigurationIsNull(Empty request, CallOptions options)
            {
                return CallInvoker.BlockingUnaryCall(__Method_FilePropertyServiceConfigurationIsNull, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<Bool> FilePropertyServiceConfigurationIsNullAsync(Empty request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                return FilePropertyServiceConfigurationIsNullAsync(request, Options(headers, deadline, cancellationToken));
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            public virtual AsyncUnaryCall<Bool> FilePropertyServiceConfigurationIsNullAsync(Empty request, CallOptions options)
            {
                return CallInvoker.AsyncUnaryCall(__Method_FilePropertyServiceConfigurationIsNull, null, options, request);
            }

            [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
            protected override FileOperationProviderConfigurationClient NewInstance(ClientBaseConfiguration configuration)
            {
                return new FileOperationProviderConfigurationClient(configuration);
            }
        }

        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        public static ServerServiceDefinition BindService(FileOperationProviderConfigurationBase serviceImpl)
        {
            return ServerServiceDefinition.CreateBuilder()
                .AddMethod(__Method_UniqueId, serviceImpl.UniqueId)
                .AddMethod(__Method_DisplayName, serviceImpl.DisplayName)
                .AddMethod(__Method_Icon, serviceImpl.Icon)
                .AddMethod(__Method_Enabled, serviceImpl.Enabled)
                .AddMethod(__Method_Instances, serviceImpl.Instances)
                .AddMethod(__Method_LoadOnDemand, serviceImpl.LoadOnDemand)
                .AddMethod(__Method_UnloadAfterMinutesOfInactivity, serviceImpl.UnloadAfterMinutesOfInactivity)
                .AddMethod(__Method_ShowAboutInfo, serviceImpl.ShowAboutInfo)
                .AddMethod(__Method_Version, serviceImpl.Version)
                .AddMethod(__Method_BrandLogo, serviceImpl.BrandLogo)
                .AddMethod(__Method_ReleaseInfo, serviceImpl.ReleaseInfo)
                .AddMethod(__Method_Copyright, serviceImpl.Copyright)
                .AddMethod(__Method_LicenseInfoSource, serviceImpl.LicenseInfoSource)
                .AddMethod(__Method_Credits, serviceImpl.Credits)
                .AddMethod(__Method_Properties, serviceImpl.Properties)
                .AddMethod(__Method_Processes, serviceImpl.Processes)
                .AddMethod(__Method_FileReferenceServiceConfigurationIsNull, serviceImpl.FileReferenceServiceConfigurationIsNull)
                .AddMethod(__Method_FilePropertyServiceConfigurationIsNull, serviceImpl.FilePropertyServiceConfigurationIsNull)
                .Build();
        }

        [System.CodeDom.Compiler.GeneratedCode(GeneratorName, null)]
        public static void BindService(ServiceBinderBase serviceBinder, FileOperationProviderConfigurationBase serviceImpl)
        {
            serviceBinder.AddMethod(__Method_UniqueId, serviceImpl == null ? null : new UnaryServerMethod<Empty, String>(serviceImpl.UniqueId));
            serviceBinder.AddMethod(__Method_DisplayName, serviceImpl == null ? null : new UnaryServerMethod<Empty, String>(serviceImpl.DisplayName));
            serviceBinder.AddMethod(__Method_Icon, serviceImpl == null ? null : new UnaryServerMethod<Empty, Bytes>(serviceImpl.Icon));
            serviceBinder.AddMethod(__Method_Enabled, serviceImpl == null ? null : new UnaryServerMethod<Empty, EnabledStatusCfg>(serviceImpl.Enabled));
            serviceBinder.AddMethod(__Method_Instances, serviceImpl == null ? null : new UnaryServerMethod<Empty, IntegerCfg>(serviceImpl.Instances));
            serviceBinder.AddMethod(__Method_LoadOnDemand, serviceImpl == null ? null : new UnaryServerMethod<Empty, BoolCfg>(serviceImpl.LoadOnDemand));
            serviceBinder.AddMethod(__Method_UnloadAfterMinutesOfInactivity, serviceImpl == null ? null : new UnaryServerMethod<Empty, IntegerCfg>(serviceImpl.UnloadAfterMinutesOfInactivity));
            serviceBinder.AddMethod(__Method_ShowAboutInfo, serviceImpl == null ? null : new UnaryServerMethod<Empty, BoolCfg>(serviceImpl.ShowAboutInfo));
            serviceBinder.AddMethod(__Method_Version, serviceImpl == null ? null : new UnaryServerMethod<Empty, String>(serviceImpl.Version));
            serviceBinder.AddMethod(__Method_BrandLogo, serviceImpl == null ? null : new UnaryServerMethod<Empty, Bytes>(serviceImpl.BrandLogo));
            serviceBinder.AddMethod(__Method_ReleaseInfo, serviceImpl == null ? null : new UnaryServerMethod<Empty, String>(serviceImpl.ReleaseInfo));
            serviceBinder.AddMethod(__Method_Copyright, serviceImpl == null ? null : new UnaryServerMethod<Empty, String>(serviceImpl.Copyright));
            serviceBinder.AddMethod(__Method_LicenseInfoSource, serviceImpl == null ? null : new UnaryServerMethod<Empty, String>(serviceImpl.LicenseInfoSource));
            serviceBinder.AddMethod(__Method_Credits, serviceImpl == null ? null : new UnaryServerMethod<Empty, String>(serviceImpl.Credits));
            serviceBinder.AddMethod(__Method_Properties, serviceImpl == null ? null : new ServerStreamingServerMethod<Empty, ProviderProperty>(serviceImpl.Properties));
            serviceBinder.AddMethod(__Method_Processes, serviceImpl == null ? null : new UnaryServerMethod<Empty, ProcessesTypeCfg>(serviceImpl.Processes));
            serviceBinder.AddMethod(__Method_FileReferenceServiceConfigurationIsNull, serviceImpl == null ? null : new UnaryServerMethod<Empty, Bool>(serviceImpl.FileReferenceServiceConfigurationIsNull));
            serviceBinder.AddMethod(__Method_FilePropertyServiceConfigurationIsNull, serviceImpl == null ? null : new UnaryServerMethod<Empty, Bool>(serviceImpl.FilePropertyServiceConfigurationIsNull));
        }
    }
}
