using Google.Protobuf;
using Google.Protobuf.Reflection;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;

namespace JALVIREX.AddIns.Protobufs
{
    /// <summary>
    /// Holder for reflection information generated from IntegerCfg.proto
    /// </summary>
    public static class IntegerCfgReflection
    {
        private static FileDescriptor descriptor;

        /// <summary>File descriptor for IntegerCfg.proto</summary>
        public static FileDescriptor Descriptor => descriptor;

        static IntegerCfgReflection()
        {
            byte[] descriptorData = Convert.FromBase64String(
                string.Concat(
                    "CiBQcm90b3MvQ3VycmVuY3kvSW50ZWdlckNmZy5wcm90bxIURk9TLkFkZElu",
                    "cy5Qcm90b2J1ZnMiZwoKSW50ZWdlckNmZxIPCgdtaW5pbXVtGAEgASgFEg8K",
                    "B21heGltdW0YAiABKAUSEQoJcmVhZF9vbmx5GAMgASgIEhUKDWRlZmF1bHRf",
                    "dmFsdWUYBCABKAUSDQoFdmFsdWUYBSABKAViBnByb3RvMw=="));
            descriptor = FileDescriptor.FromGeneratedCode(
                descriptorData,
                new FileDescriptor[] { },
                new GeneratedClrTypeInfo(
                    null,
                    null,
                    new GeneratedClrTypeInfo[]
                    {
                        new GeneratedClrTypeInfo(
                            typeof(IntegerCfg),
                            IntegerCfg.Parser,
                            new[] { "Minimum", "Maximum", "ReadOnly", "DefaultValue", "Value" },
                            null,
                            null,
                            null,
                            null)
                    }));
        }
    }

    /// <summary>
    /// The integer IntegerCfg
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class IntegerCfg :
        IMessage<IntegerCfg>,
        IMessage,
        IEquatable<IntegerCfg>,
        IDeepCloneable<IntegerCfg>,
        IBufferMessage,
        Contracts.IIntegerCfg
    {
        private static readonly MessageParser<IntegerCfg> _parser =
            new MessageParser<IntegerCfg>(() => new IntegerCfg());

        private UnknownFieldSet _unknownFields;

        /// <summary>Field number for the "minimum" field.</summary>
        public const int MinimumFieldNumber = 1;

        private int minimum_;

        /// <summary>Field number for the "maximum" field.</summary>
        public const int MaximumFieldNumber = 2;

        private int maximum_;

        /// <summary>Field number for the "read_only" field.</summary>
        public const int ReadOnlyFieldNumber = 3;

        private bool readOnly_;

        /// <summary>Field number for the "default_value" field.</summary>
        public const int DefaultValueFieldNumber = 4;

        private int defaultValue_;

        /// <summary>Field number for the "value" field.</summary>
        public const int ValueFieldNumber = 5;

        private int value_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<IntegerCfg> Parser => _parser;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor => IntegerCfgReflection.Descriptor.MessageTypes[0];

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor => Descriptor;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public IntegerCfg()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public IntegerCfg(IntegerCfg other) : this()
        {
            this.minimum_ = other.minimum_;
            this.maximum_ = other.maximum_;
            this.readOnly_ = other.readOnly_;
            this.defaultValue_ = other.defaultValue_;
            this.value_ = other.value_;
            this._unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntegerCfg" /> class
        /// </summary>
        /// <param name="minimum">The minimum</param>
        /// <param name="maximum">The maximum</param>
        /// <param name="value">The value</param>
        /// <param name="readOnly">A value indicating whether readonly</param>
        /// <param name="defaultValue">The default</param>
        public IntegerCfg(int minimum, int maximum, int value, bool readOnly, int defaultValue)
        {
            this.Minimum = minimum;
            this.Maximum = maximum;
            this.Value = value;
            this.ReadOnly = readOnly;
            this.DefaultValue = defaultValue;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public IntegerCfg Clone()
        {
            return new IntegerCfg(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int Minimum
        {
            get { return this.minimum_; }
            set { this.minimum_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int Maximum
        {
            get { return this.maximum_; }
            set { this.maximum_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool ReadOnly
        {
            get { return this.readOnly_; }
            set { this.readOnly_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int DefaultValue
        {
            get { return this.defaultValue_; }
            set { this.defaultValue_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int Value
        {
            get { return this.value_; }
            set { this.value_ = value; }
        }

        int Contracts.IIntegerCfg.Minimum => this.Minimum;

        int Contracts.IIntegerCfg.Maximum => this.Maximum;

        bool Contracts.IIntegerCfg.ReadOnly => this.ReadOnly;

        int Contracts.IIntegerCfg.Default => this.DefaultValue;

        int Contracts.IIntegerCfg.Value => this.Value;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return this.Equals(other as IntegerCfg);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(IntegerCfg other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(other, this))
            {
                return true;
            }

            if (this.Minimum != other.Minimum)
            {
                return false;
            }

            if (this.Maximum != other.Maximum)
            {
                return false;
            }

            if (this.ReadOnly != other.ReadOnly)
            {
                return false;
            }

            if (this.DefaultValue != other.DefaultValue)
            {
                return false;
            }

            if (this.Value != other.Value)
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
            if (this.Minimum != 0)
            {
                hash ^= this.Minimum.GetHashCode();
            }

            if (this.Maximum != 0)
            {
                hash ^= this.Maximum.GetHashCode();
            }

            if (this.ReadOnly)
            {
                hash ^= this.ReadOnly.GetHashCode();
            }

            if (this.DefaultValue != 0)
            {
                hash ^= this.DefaultValue.GetHashCode();
            }

            if (this.Value != 0)
            {
                hash ^= this.Value.GetHashCode();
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
            if (this.Minimum != 0)
            {
                output.WriteRawTag(8);
                output.WriteInt32(this.Minimum);
            }

            if (this.Maximum != 0)
            {
                output.WriteRawTag(16);
                output.WriteInt32(this.Maximum);
            }

            if (this.ReadOnly)
            {
                output.WriteRawTag(24);
                output.WriteBool(this.ReadOnly);
            }

            if (this.DefaultValue != 0)
            {
                output.WriteRawTag(32);
                output.WriteInt32(this.DefaultValue);
            }

            if (this.Value != 0)
            {
                output.WriteRawTag(40);
                output.WriteInt32(this.Value);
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
            if (this.Minimum != 0)
            {
                size += 1 + CodedOutputStream.ComputeInt32Size(this.Minimum);
            }

            if (this.Maximum != 0)
            {
                size += 1 + CodedOutputStream.ComputeInt32Size(this.Maximum);
            }

            if (this.ReadOnly)
            {
                size += 1 + 1;
            }

            if (this.DefaultValue != 0)
            {
                size += 1 + CodedOutputStream.ComputeInt32Size(this.DefaultValue);
            }

            if (this.Value != 0)
            {
                size += 1 + CodedOutputStream.ComputeInt32Size(this.Value);
            }

            if (this._unknownFields != null)
            {
                size += this._unknownFields.CalculateSize();
            }

            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(IntegerCfg other)
        {
            if (other == null)
            {
                return;
            }

            if (other.Minimum != 0)
            {
                this.Minimum = other.Minimum;
            }

            if (other.Maximum != 0)
            {
                this.Maximum = other.Maximum;
            }

            if (other.ReadOnly)
            {
                this.ReadOnly = other.ReadOnly;
            }

            if (other.DefaultValue != 0)
            {
                this.DefaultValue = other.DefaultValue;
            }

            if (other.Value != 0)
            {
                this.Value = other.Value;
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
                    case 8:
                        this.Minimum = input.ReadInt32();
                        break;
                    case 16:
                        this.Maximum = input.ReadInt32();
                        break;
                    case 24:
                        this.ReadOnly = input.ReadBool();
                        break;
                    case 32:
                        this.DefaultValue = input.ReadInt32();
                        break;
                    case 40:
                        this.Value = input.ReadInt32();
                        break;
                }
            }
        }
    }
}
