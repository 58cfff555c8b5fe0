using JALVIREX.AddIns.Contracts;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using System;
using System.Collections.Generic;

namespace JALVIREX.AddIns.Protobufs
{
    [System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
    public sealed class FileReferenceServiceConfigurationMessage : IMessage<FileReferenceServiceConfigurationMessage>, IMessage, IEquatable<FileReferenceServiceConfigurationMessage>, IDeepCloneable<FileReferenceServiceConfigurationMessage>, IBufferMessage, IFileReferenceServiceConfiguration
    {
        private static readonly MessageParser<FileReferenceServiceConfigurationMessage> _parser = new MessageParser<FileReferenceServiceConfigurationMessage>(() => new FileReferenceServiceConfigurationMessage());

        private UnknownFieldSet _unknownFields;

        public const int FilteredExtensionsFieldNumber = 1;
        private StringsCfg filteredExtensions_;

        public const int EnabledFieldNumber = 2;
        private EnabledStatusCfg enabled_;

        public const int CacheEnabledFieldNumber = 3;
        private BoolCfg cacheEnabled_;

        public const int ThreadSafeFieldNumber = 4;
        private BoolCfg threadSafe_;

        public const int SupportedExtensionsFieldNumber = 5;
        private StringsCfg supportedExtensions_;

        public const int UnsupportedExtensionsFieldNumber = 6;
        private StringsCfg unsupportedExtensions_;

        public const int PriorityFieldNumber = 7;
        private IntegerCfg priority_;

        public const int PropertiesFieldNumber = 8;
        private static readonly FieldCodec<ProviderProperty> _repeated_properties_codec = FieldCodec.ForMessage(66u, ProviderProperty.Parser);
        private readonly Google.Protobuf.Collections.RepeatedField<ProviderProperty> properties_ = new Google.Protobuf.Collections.RepeatedField<ProviderProperty>();

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static MessageParser<FileReferenceServiceConfigurationMessage> Parser => _parser;

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor => FileReferenceServiceConfigurationMessageReflection.Descriptor.MessageTypes[0];

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor => Descriptor;

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public FileReferenceServiceConfigurationMessage()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public FileReferenceServiceConfigurationMessage(FileReferenceServiceConfigurationMessage other) : this()
        {
            filteredExtensions_ = other.filteredExtensions_ != null ? other.filteredExtensions_.Clone() : null;
            enabled_ = other.enabled_ != null ? other.enabled_.Clone() : null;
            cacheEnabled_ = other.cacheEnabled_ != null ? other.cacheEnabled_.Clone() : null;
            threadSafe_ = other.threadSafe_ != null ? other.threadSafe_.Clone() : null;
            supportedExtensions_ = other.supportedExtensions_ != null ? other.supportedExtensions_.Clone() : null;
            unsupportedExtensions_ = other.unsupportedExtensions_ != null ? other.unsupportedExtensions_.Clone() : null;
            priority_ = other.priority_ != null ? other.priority_.Clone() : null;
            properties_ = other.properties_.Clone();
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        public FileReferenceServiceConfigurationMessage(StringsCfg filteredExtensions, EnabledStatusCfg enabledStatusCfg, BoolCfg cacheEnabledCfg, BoolCfg threadSafeCfg, StringsCfg supportedExtentionsCfg, StringsCfg unsupportedExtensionsCfg, IntegerCfg priorityCfg, Google.Protobuf.Collections.RepeatedField<ProviderProperty> providerProperties) : this()
        {
            FilteredExtensions = filteredExtensions ?? throw new ArgumentNullException(nameof(filteredExtensions));
            Enabled = enabledStatusCfg ?? throw new ArgumentNullException(nameof(enabledStatusCfg));
            CacheEnabled = cacheEnabledCfg ?? throw new ArgumentNullException(nameof(cacheEnabledCfg));
            ThreadSafe = threadSafeCfg ?? throw new ArgumentNullException(nameof(threadSafeCfg));
            SupportedExtensions = supportedExtentionsCfg ?? throw new ArgumentNullException(nameof(supportedExtentionsCfg));
            UnsupportedExtensions = unsupportedExtensionsCfg ?? throw new ArgumentNullException(nameof(unsupportedExtensionsCfg));
            Priority = priorityCfg ?? throw new ArgumentNullException(nameof(priorityCfg));
            properties_ = providerProperties ?? throw new ArgumentNullException(nameof(providerProperties));
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public FileReferenceServiceConfigurationMessage Clone() => new FileReferenceServiceConfigurationMessage(this);

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public StringsCfg FilteredExtensions
        {
            get => filteredExtensions_;
            set => filteredExtensions_ = value;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public EnabledStatusCfg Enabled
        {
            get => enabled_;
            set => enabled_ = value;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public BoolCfg CacheEnabled
        {
            get => cacheEnabled_;
            set => cacheEnabled_ = value;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public BoolCfg ThreadSafe
        {
            get => threadSafe_;
            set => threadSafe_ = value;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public StringsCfg SupportedExtensions
        {
            get => supportedExtensions_;
            set => supportedExtensions_ = value;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public StringsCfg UnsupportedExtensions
        {
            get => unsupportedExtensions_;
            set => unsupportedExtensions_ = value;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public IntegerCfg Priority
        {
            get => priority_;
            set => priority_ = value;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public Google.Protobuf.Collections.RepeatedField<ProviderProperty> Properties => properties_;

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other) => Equals(other as FileReferenceServiceConfigurationMessage);

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(FileReferenceServiceConfigurationMessage other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (!object.Equals(FilteredExtensions, other.FilteredExtensions)) return false;
            if (!object.Equals(Enabled, other.Enabled)) return false;
            if (!object.Equals(CacheEnabled, other.CacheEnabled)) return false;
            if (!object.Equals(ThreadSafe, other.ThreadSafe)) return false;
            if (!object.Equals(SupportedExtensions, other.SupportedExtensions)) return false;
            if (!object.Equals(UnsupportedExtensions, other.UnsupportedExtensions)) return false;
            if (!object.Equals(Priority, other.Priority)) return false;
            if (!properties_.Equals(other.properties_)) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (filteredExtensions_ != null) hash ^= FilteredExtensions.GetHashCode();
            if (enabled_ != null) hash ^= Enabled.GetHashCode();
            if (cacheEnabled_ != null) hash ^= CacheEnabled.GetHashCode();
            if (threadSafe_ != null) hash ^= ThreadSafe.GetHashCode();
            if (supportedExtensions_ != null) hash ^= SupportedExtensions.GetHashCode();
            if (unsupportedExtensions_ != null) hash ^= UnsupportedExtensions.GetHashCode();
            if (priority_ != null) hash ^= Priority.GetHashCode();
            hash ^= properties_.GetHashCode();
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString() => JsonFormatter.ToDiagnosticString(this);

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (filteredExtensions_ != null)
            {
                output.WriteRawTag(10);
                output.WriteMessage(FilteredExtensions);
            }
            if (enabled_ != null)
            {
                output.WriteRawTag(18);
                output.WriteMessage(Enabled);
            }
            if (cacheEnabled_ != null)
            {
                output.WriteRawTag(26);
                output.WriteMessage(CacheEnabled);
            }
            if (threadSafe_ != null)
            {
                output.WriteRawTag(34);
                output.WriteMessage(ThreadSafe);
            }
            if (supportedExtensions_ != null)
            {
                output.WriteRawTag(42);
                output.WriteMessage(SupportedExtensions);
            }
            if (unsupportedExtensions_ != null)
            {
                output.WriteRawTag(50);
                output.WriteMessage(UnsupportedExtensions);
            }
            if (priority_ != null)
            {
                output.WriteRawTag(58);
                output.WriteMessage(Priority);
            }
            properties_.WriteTo(ref output, _repeated_properties_codec);
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (filteredExtensions_ != null) size += 1 + CodedOutputStream.ComputeMessageSize(FilteredExtensions);
            if (enabled_ != null) size += 1 + CodedOutputStream.ComputeMessageSize(Enabled);
            if (cacheEnabled_ != null) size += 1 + CodedOutputStream.ComputeMessageSize(CacheEnabled);
            if (threadSafe_ != null) size += 1 + CodedOutputStream.ComputeMessageSize(ThreadSafe);
            if (supportedExtensions_ != null) size += 1 + CodedOutputStream.ComputeMessageSize(SupportedExtensions);
            if (unsupportedExtensions_ != null) size += 1 + CodedOutputStream.ComputeMessageSize(UnsupportedExtensions);
            if (priority_ != null) size += 1 + CodedOutputStream.ComputeMessageSize(Priority);
            size += properties_.CalculateSize(_repeated_properties_codec);
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(FileReferenceServiceConfigurationMessage other)
        {
            if (other == null)
            {
                return;
            }
            if (other.filteredExtensions_ != null)
            {
                if (filteredExtensions_ == null) FilteredExtensions = new StringsCfg();
                FilteredExtensions.MergeFrom(other.FilteredExtensions);
            }
            if (other.enabled_ != null)
            {
                if (enabled_ == null) Enabled = new EnabledStatusCfg();
                Enabled.MergeFrom(other.Enabled);
            }
            if (other.cacheEnabled_ != null)
            {
                if (cacheEnabled_ == null) CacheEnabled = new BoolCfg();
                CacheEnabled.MergeFrom(other.CacheEnabled);
            }
            if (other.threadSafe_ != null)
            {
                if (threadSafe_ == null) ThreadSafe = new BoolCfg();
                ThreadSafe.MergeFrom(other.ThreadSafe);
            }
            if (other.supportedExtensions_ != null)
            {
                if (supportedExtensions_ == null) SupportedExtensions = new StringsCfg();
                SupportedExtensions.MergeFrom(other.SupportedExtensions);
            }
            if (other.unsupportedExtensions_ != null)
            {
                if (unsupportedExtensions_ == null) UnsupportedExtensions = new StringsCfg();
                UnsupportedExtensions.MergeFrom(other.UnsupportedExtensions);
            }
            if (other.priority_ != null)
            {
                if (priority_ == null) Priority = new IntegerCfg();
                Priority.MergeFrom(other.Priority);
            }
            properties_.Add(other.properties_);
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                if ((tag & 7) == 4)
                {
                    return;
                }
                switch (tag)
                {
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 10:
                        if (filteredExtensions_ == null) FilteredExtensions = new StringsCfg();
                        input.ReadMessage(FilteredExtensions);
                        break;
                    case 18:
                        if (enabled_ == null) Enabled = new EnabledStatusCfg();
                        input.ReadMessage(Enabled);
                        break;
                    case 26:
                        if (cacheEnabled_ == null) CacheEnabled = new BoolCfg();
                        input.ReadMessage(CacheEnabled);
                        break;
                    case 34:
                        if (threadSafe_ == null) ThreadSafe = new BoolCfg();
                        input.ReadMessage(ThreadSafe);
                        break;
                    case 42:
                        if (supportedExtensions_ == null) SupportedExtensions = new StringsCfg();
                        input.ReadMessage(SupportedExtensions);
                        break;
                    case 50:
                        if (unsupportedExtensions_ == null) UnsupportedExtensions = new StringsCfg();
                        input.ReadMessage(UnsupportedExtensions);
                        break;
                    case 58:
                        if (priority_ == null) Priority = new IntegerCfg();
                        input.ReadMessage(Priority);
                        break;
                    case 66:
                        properties_.AddEntriesFrom(ref input, _repeated_properties_codec);
                        break;
                }
            }
        }

        IStringsCfg IFileReferenceServiceConfiguration.FilteredExtensions => this.FilteredExtensions;

        IEnabledStatusCfg IFileReferenceServiceConfiguration.Enabled => this.Enabled;

        IBoolCfg IFileReferenceServiceConfiguration.CacheEnabled => this.CacheEnabled;

        IBoolCfg IFileReferenceServiceConfiguration.ThreadSafe => this.ThreadSafe;

        IStringsCfg IFileReferenceServiceConfiguration.SupportedExtensions => this.SupportedExtensions;

        IStringsCfg IFileReferenceServiceConfiguration.UnsupportedExtensions => this.UnsupportedExtensions;

        IIntegerCfg IFileReferenceServiceConfiguration.Priority => this.Priority;

        IEnumerable<IProviderProperty> IFileReferenceServiceConfiguration.Properties() => this.Properties;

    }
}
