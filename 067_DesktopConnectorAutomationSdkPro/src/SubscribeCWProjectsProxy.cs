using System;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using Grpc.Core;

namespace DesktopConnector.Automation.Sdk.Proxies
{
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class SubscribeCWProjectsRequest : IMessage<SubscribeCWProjectsRequest>, IEquatable<SubscribeCWProjectsRequest>, IDeepCloneable<SubscribeCWProjectsRequest>, IBufferMessage
    {
        private static readonly MessageParser<SubscribeCWProjectsRequest> _parser = new MessageParser<SubscribeCWProjectsRequest>(() => new SubscribeCWProjectsRequest());
        private UnknownFieldSet _unknownFields;

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static MessageParser<SubscribeCWProjectsRequest> Parser { get { return _parser; } }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor {
            get { return AutomationServiceReflection.Descriptor.MessageTypes[65]; }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor {
            get { return Descriptor; }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public SubscribeCWProjectsRequest() {
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public SubscribeCWProjectsRequest(SubscribeCWProjectsRequest other) : this() {
            projectIdsToSubscribe_ = other.projectIdsToSubscribe_.Clone();
            projectIdsToUnsubscribe_ = other.projectIdsToUnsubscribe_.Clone();
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public SubscribeCWProjectsRequest Clone() {
            return new SubscribeCWProjectsRequest(this);
        }

        /// <summary>Field number for the "projectIdsToSubscribe" field.</summary>
        public const int ProjectIdsToSubscribeFieldNumber = 1;
        private static readonly FieldCodec<string> _repeated_projectIdsToSubscribe_codec
            = FieldCodec.ForString(10);
        private readonly Google.Protobuf.Collections.RepeatedField<string> projectIdsToSubscribe_ = new Google.Protobuf.Collections.RepeatedField<string>();
        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public Google.Protobuf.Collections.RepeatedField<string> ProjectIdsToSubscribe {
            get { return projectIdsToSubscribe_; }
        }

        /// <summary>Field number for the "projectIdsToUnsubscribe" field.</summary>
        public const int ProjectIdsToUnsubscribeFieldNumber = 2;
        private static readonly FieldCodec<string> _repeated_projectIdsToUnsubscribe_codec
            = FieldCodec.ForString(18);
        private readonly Google.Protobuf.Collections.RepeatedField<string> projectIdsToUnsubscribe_ = new Google.Protobuf.Collections.RepeatedField<string>();
        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public Google.Protobuf.Collections.RepeatedField<string> ProjectIdsToUnsubscribe {
            get { return projectIdsToUnsubscribe_; }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other) {
            return Equals(other as SubscribeCWProjectsRequest);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(SubscribeCWProjectsRequest other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            if (!projectIdsToSubscribe_.Equals(other.projectIdsToSubscribe_)) return false;
            if (!projectIdsToUnsubscribe_.Equals(other.projectIdsToUnsubscribe_)) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode() {
            int hash = 1;
            hash ^= projectIdsToSubscribe_.GetHashCode();
            hash ^= projectIdsToUnsubscribe_.GetHashCode();
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString() {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output) {
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output) {
            projectIdsToSubscribe_.WriteTo(ref output, _repeated_projectIdsToSubscribe_codec);
            projectIdsToUnsubscribe_.WriteTo(ref output, _repeated_projectIdsToUnsubscribe_codec);
            if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
            }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize() {
            int size = 0;
            size += projectIdsToSubscribe_.CalculateSize(_repeated_projectIdsToSubscribe_codec);
            size += projectIdsToUnsubscribe_.CalculateSize(_repeated_projectIdsToUnsubscribe_codec);
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(SubscribeCWProjectsRequest other) {
            if (other == null) {
                return;
            }
            projectIdsToSubscribe_.Add(other.projectIdsToSubscribe_);
            projectIdsToUnsubscribe_.Add(other.projectIdsToUnsubscribe_);
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input) {
            input.ReadRawMessage(this);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input) {
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
                if ((tag & 7) == 4) {
                    return;
                }
                switch (tag) {
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 10: {
                        projectIdsToSubscribe_.AddEntriesFrom(ref input, _repeated_projectIdsToSubscribe_codec);
                        break;
                    }
                    case 18: {
                        projectIdsToUnsubscribe_.AddEntriesFrom(ref input, _repeated_projectIdsToUnsubscribe_codec);
                        break;
                    }
                }
            }
        }
    }

    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class SubscribeCWProjectsResponse : IMessage<SubscribeCWProjectsResponse>, IEquatable<SubscribeCWProjectsResponse>, IDeepCloneable<SubscribeCWProjectsResponse>, IBufferMessage
    {
        private static readonly MessageParser<SubscribeCWProjectsResponse> _parser = new MessageParser<SubscribeCWProjectsResponse>(() => new SubscribeCWProjectsResponse());
        private UnknownFieldSet _unknownFields;

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static MessageParser<SubscribeCWProjectsResponse> Parser { get { return _parser; } }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor {
            get { return AutomationServiceReflection.Descriptor.MessageTypes[66]; }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor {
            get { return Descriptor; }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public SubscribeCWProjectsResponse() {
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public SubscribeCWProjectsResponse(SubscribeCWProjectsResponse other) : this() {
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public SubscribeCWProjectsResponse Clone() {
            return new SubscribeCWProjectsResponse(this);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other) {
            return Equals(other as SubscribeCWProjectsResponse);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(SubscribeCWProjectsResponse other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode() {
            int hash = 1;
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString() {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output) {
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output) {
            if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
            }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize() {
            int size = 0;
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(SubscribeCWProjectsResponse other) {
            if (other == null) {
                return;
            }
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input) {
            input.ReadRawMessage(this);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input) {
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
                if ((tag & 7) == 4) {
                    return;
                }
                _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            }
        }
    }
}
