using Google.Protobuf;
using Google.Protobuf.Reflection;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;

namespace JALVIREX.AddIns.Protobufs
{
    /// <summary>
    /// The initialization context
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class InitializationContext :
        IMessage<InitializationContext>,
        IMessage,
        IEquatable<InitializationContext>,
        IDeepCloneable<InitializationContext>,
        IBufferMessage,
        Contracts.IInitializationContext
    {
        private static readonly MessageParser<InitializationContext> _parser =
            new MessageParser<InitializationContext>(() => new InitializationContext());

        private UnknownFieldSet _unknownFields;

        /// <summary>Field number for the "custom_configuration" field.</summary>
        public const int CustomConfigurationFieldNumber = 1;

        private CustomConfiguration customConfiguration_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<InitializationContext> Parser => _parser;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor => InitializationContextReflection.Descriptor.MessageTypes[0];

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor => Descriptor;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public InitializationContext()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public InitializationContext(InitializationContext other) : this()
        {
            this.customConfiguration_ = other.customConfiguration_ != null ? other.customConfiguration_.Clone() : null;
            this._unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InitializationContext"/> class
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="configurationService"></param>
        /// <param name="customConfiguration">The additional settings</param>
        public InitializationContext(
            Contracts.ILogger logger,
            Contracts.IConfigurationService configurationService,
            CustomConfiguration customConfiguration)
        {
            this.Logger = logger;
            this.ConfigurationService =
                configurationService ?? throw new ArgumentNullException(nameof(configurationService));
            this.CustomConfiguration = customConfiguration;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public InitializationContext Clone()
        {
            return new InitializationContext(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public CustomConfiguration CustomConfiguration
        {
            get { return this.customConfiguration_; }
            set { this.customConfiguration_ = value; }
        }

        /// <summary>
        /// For logging some explanation about whats falling.
        /// </summary>
        public Contracts.ILogger Logger { get; }

        /// <summary>
        /// The <see cref="Contracts.IConfigurationService"/>
        /// </summary>
        public Contracts.IConfigurationService ConfigurationService { get; }

        Contracts.ICustomConfiguration Contracts.IInitializationContext.CustomConfiguration =>
            this.CustomConfiguration;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return this.Equals(other as InitializationContext);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(InitializationContext other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(other, this))
            {
                return true;
            }

            if (!object.Equals(this.CustomConfiguration, other.CustomConfiguration))
            {
                return false;
            }

            return object.Equals(this._unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (this.customConfiguration_ != null)
            {
                hash ^= this.CustomConfiguration.GetHashCode();
            }

            if (this._unknownFields != null)
            {
                hash ^= this._unknownFields.GetHashCode();
            }

            return hash;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (this.customConfiguration_ != null)
            {
                output.WriteRawTag(10);
                output.WriteMessage(this.CustomConfiguration);
            }

            if (this._unknownFields != null)
            {
                this._unknownFields.WriteTo(ref output);
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (this.customConfiguration_ != null)
            {
                size += 1 + CodedOutputStream.ComputeMessageSize(this.CustomConfiguration);
            }

            if (this._unknownFields != null)
            {
                size += this._unknownFields.CalculateSize();
            }

            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(InitializationContext other)
        {
            if (other == null)
            {
                return;
            }

            if (other.customConfiguration_ != null)
            {
                if (this.customConfiguration_ == null)
                {
                    this.CustomConfiguration = new CustomConfiguration();
                }

                this.CustomConfiguration.MergeFrom(other.CustomConfiguration);
            }

            this._unknownFields = UnknownFieldSet.MergeFrom(this._unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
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
                        this._unknownFields = UnknownFieldSet.MergeFieldFrom(this._unknownFields, ref input);
                        break;
                    case 10:
                        if (this.customConfiguration_ == null)
                        {
                            this.CustomConfiguration = new CustomConfiguration();
                        }

                        input.ReadMessage(this.CustomConfiguration);
                        break;
                }
            }
        }
    }
}
