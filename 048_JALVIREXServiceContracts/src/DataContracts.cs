/*
 * Defines the data contracts that file-operation service calls exchange, all serialized under the
 * shared Constants namespace. Every property follows one pattern: a private backing field, a
 * [DataMember] mark, and a setter that stores the value and raises PropertyChanged through
 * ModelBase, so listeners see each assignment. Result types nest: an UpdateReferencesResult
 * aggregates per-provider UpdateReferencesServiceResult entries, and each of those lists
 * UpdatedFileReference items and ProviderPropertyResult values. ProviderPropertyResult also
 * converts between the platform's TraceEventType and the serialized TraceEventTypeResult.
 */
using System;
using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    /// <summary>
    /// Result of a reference lookup. KnownType registers ProviderPropertyResult with the serializer
    /// for this contract, so ResultProperties entries can be deserialized.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    [KnownType(typeof(ProviderPropertyResult))]
    public class GetReferencesServiceResult : ModelBase
    {
        private string _name;

        [DataMember]
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                // Setters raise PropertyChanged on every assignment, even when the new value
                // equals the old one; CallerMemberName supplies "Name" here.
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The array reference is stored as given; changing elements inside it raises no
        /// notification, and only assigning a new array does.
        /// </summary>
        private FileReference[] _fileReferences;

        [DataMember]
        public FileReference[] FileReferences
        {
            get => _fileReferences;
            set
            {
                _fileReferences = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The error is carried as a string, not as an exception object, so this member holds plain
        /// text only.
        /// </summary>
        private string _exception;

        [DataMember]
        public string Exception
        {
            get => _exception;
            set
            {
                _exception = value;
                RaisePropertyChanged();
            }
        }

        private long _elapsedTime;

        [DataMember]
        public long ElapsedTime
        {
            get { return _elapsedTime; }
            set
            {
                _elapsedTime = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Properties returned alongside the references; their runtime type is
        /// ProviderPropertyResult, the known type declared above.
        /// </summary>
        private ProviderPropertyResult[] _resultProperties;

        [DataMember]
        public ProviderPropertyResult[] ResultProperties
        {
            get => _resultProperties;
            set
            {
                _resultProperties = value;
                RaisePropertyChanged();
            }
        }
    }

    /// <summary>
    /// Identifies an operation to cancel by its string Id; nothing else travels with it.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class OperationCancellationToken : ModelBase
    {
        private string _id;

        [DataMember]
        public string Id
        {
            get => _id;
            set
            {
                _id = value;
                RaisePropertyChanged();
            }
        }
    }

    /// <summary>
    /// Reply to a cancellation request. Status uses CancellationStatusEnum, and an unset result
    /// holds that enum's default value, InvalidToken.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class OperationCancellationResult : ModelBase
    {
        private CancellationStatusEnum _status;

        [DataMember]
        public CancellationStatusEnum Status
        {
            get => _status;
            set
            {
                _status = value;
                RaisePropertyChanged();
            }
        }

        private string _message;

        [DataMember]
        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                RaisePropertyChanged();
            }
        }
    }

    /// <summary>
    /// Key/value pair with no parameterless constructor; DataContractSerializer creates instances
    /// without running constructors, so it can still deserialize this type.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class MetaData : ModelBase
    {
        /// <summary>
        /// Assigns through the properties, so each setter calls RaisePropertyChanged; no handler
        /// can be attached during construction yet, so those calls return at the null check.
        /// </summary>
        public MetaData(string key, string value)
        {
            Key = key;
            Value = value;
        }

        private string _key;

        [DataMember]
        public string Key
        {
            get => _key;
            set
            {
                _key = value;
                RaisePropertyChanged();
            }
        }

        private string _value;

        [DataMember]
        public string Value
        {
            get => _value;
            set
            {
                _value = value;
                RaisePropertyChanged();
            }
        }
    }

    /// <summary>
    /// Cancellation status built from a StatusCode and a message; it is separate from
    /// OperationCancellationResult, which uses CancellationStatusEnum.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class CancellationStatus : ModelBase
    {
        private StatusCode _code;

        [DataMember]
        public StatusCode Code
        {
            get => _code;
            set
            {
                _code = value;
                RaisePropertyChanged();
            }
        }

        private string _message;

        [DataMember]
        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                RaisePropertyChanged();
            }
        }
    }

    /// <summary>
    /// Plain name/value pair with change notification.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class Property : ModelBase
    {
        private string _name;

        [DataMember]
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged();
            }
        }

        private string _value;

        [DataMember]
        public string Value
        {
            get { return _value; }
            set
            {
                _value = value;
                RaisePropertyChanged();
            }
        }
    }

    /// <summary>
    /// Describes one provider property: its identity, data type, access flags and default value,
    /// and how its output is reported as a result through ResultPropertyName, ResultDataType and
    /// ResultIsGlobal.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class BaseProviderProperty : ModelBase
    {
        private string _name;

        [DataMember]
        public string Name
        {
            get => _name; set
            {
                _name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The setter keeps the caller's byte array reference, so later edits to its bytes change
        /// this Id without raising PropertyChanged.
        /// </summary>
        private byte[] _id;

        [DataMember]
        public byte[] Id { get => _id; set {
                _id = value;
                RaisePropertyChanged();
            }
        }

        private PropertyDataType _dataType;

        /// <summary>
        /// DataType and ResultDataType are separate PropertyDataType fields, so a property's input
        /// type and result type can differ.
        /// </summary>
        [DataMember]
        public PropertyDataType DataType { get => _dataType; set
            {
                _dataType = value;
                RaisePropertyChanged();
            }
        }

        private string _description;

        [DataMember]
        public string Description { get => _description; set {
                _description = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// IsPublic and ReadOnly are independent flags; nothing here rules out any combination of
        /// them.
        /// </summary>
        private bool _isPublic;

        [DataMember]
        public bool IsPublic { get => _isPublic; set
            {
                _isPublic = value;
                RaisePropertyChanged();
            }
        }

        private bool _readOnly;

        [DataMember]
        public bool ReadOnly
        {
            get => _readOnly; set
            {
                _readOnly = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// DefaultValue is held as a string whatever DataType says; no conversion happens here.
        /// </summary>
        private string _defaultValue;

        [DataMember]
        public string DefaultValue { get => _defaultValue; set
            {
                _defaultValue = value;
                RaisePropertyChanged();
            }
        }

        private string _resultPropertyName;

        [DataMember]
        public string ResultPropertyName { get => _resultPropertyName; set
            {
                _resultPropertyName = value;
                RaisePropertyChanged();
            }
        }

        private PropertyDataType _resultDataType;

        [DataMember]
        public PropertyDataType ResultDataType { get => _resultDataType; set
            {
                _resultDataType = value;
                RaisePropertyChanged();
            }
        }

        private bool _resultIsGlobal;

        [DataMember]
        public bool ResultIsGlobal { get => _resultIsGlobal; set
            {
                _resultIsGlobal = value;
                RaisePropertyChanged();
            }
        }
    }

    /// <summary>
    /// Pairs a BaseProviderProperty definition with its own Id, Name and Value. Changes made inside
    /// the nested Property object raise events on that object, not on this one.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class ProviderProperty : ModelBase
    {
        private BaseProviderProperty _property;

        [DataMember]
        public BaseProviderProperty Property
        {
            get => _property;
            set
            {
                _property = value;
                RaisePropertyChanged();
            }
        }

        private byte[] _id;

        [DataMember]
        public byte[] Id
        {
            get => _id;
            set
            {
                _id = value;
                RaisePropertyChanged();
            }
        }

        private string _name;

        [DataMember]
        public string Name { get => _name; set
            {
                _name = value;
                RaisePropertyChanged();
            }
        }

        private string _value;

        [DataMember]
        public string Value { get => _value; set
            {
                _value = value;
                RaisePropertyChanged();
            }
        }

    }

    /// <summary>
    /// A named value produced by a provider, with a global flag and an optional status. Only
    /// ResultStatus carries the status on the wire, under the data member name "Status".
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class ProviderPropertyResult : ModelBase
    {
        private string _name;

        [DataMember]
        public string Name { get => _name; set
            {
                _name = value;
                RaisePropertyChanged();
            }
        }

        private string _value;

        [DataMember]
        public string Value { get => _value; set
            {
                _value = value;
                RaisePropertyChanged();
            }
        }

        private bool _isGlobal;

        [DataMember]
        public bool IsGlobal { get => _isGlobal; set
            {
                _isGlobal = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Not a data member: this is the in-process view of the status that ResultStatus reads and
        /// writes. Assigning it directly raises no PropertyChanged.
        /// </summary>
        public System.Diagnostics.TraceEventType? Status { get; set; }

        /// <summary>
        /// Converts between TraceEventType and TraceEventTypeResult by underlying numeric value;
        /// for example, Status = TraceEventType.Error (2) reads back as (TraceEventTypeResult)2.
        /// Null maps to null in both directions.
        /// </summary>
        [DataMember(Name ="Status")]
        public TraceEventTypeResult? ResultStatus
        {
            get
            {
                if (Status.HasValue)
                    return (TraceEventTypeResult?) Status.Value;
                return null;
            }
            set {
                if (value.HasValue)
                    Status = (System.Diagnostics.TraceEventType?) value.Value;
                else
                    Status = null;
                // The event names "ResultStatus", the calling member, not the wire name "Status"
                // or the Status property.
                RaisePropertyChanged();
            }
        }

        private string _statusMessage;

        [DataMember]
        public string StatusMessage
        {
            get => _statusMessage ; set
            {
                _statusMessage = value;
                RaisePropertyChanged();
            }
        }

    }

    /// <summary>
    /// Error details held as serializable data. The type derives from ModelBase, not
    /// System.Exception, so it cannot be thrown.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class ServiceException : ModelBase
    {
        private string _message;

        [DataMember]
        public string Message { get => _message; set { _message = value; RaisePropertyChanged(); } }

        private string _messageType;

        [DataMember]
        public string MessageType { get => _messageType; set { _messageType = value; RaisePropertyChanged(); } }

        private string _source;

        [DataMember]
        public string Source { get => _source; set { _source = value; RaisePropertyChanged(); } }
    }

    /// <summary>
    /// Outcome for one file reference: the reference itself, an OperationStatus, a description and
    /// error text.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class UpdatedFileReference : ModelBase
    {
        private FileReference _reference;

        [DataMember]
        public FileReference Reference
        {
            get => _reference;
            set
            {
                _reference = value;
                RaisePropertyChanged();
            }
        }

        private OperationStatus _status;

        [DataMember]
        public OperationStatus Status
        {

            get => _status;
            set
            {
                _status = value;
                RaisePropertyChanged();
            }
        }

        private string _description;

        [DataMember]
        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                RaisePropertyChanged();
            }
        }

        private string _exception;

        [DataMember]
        public string Exception
        {
            get => _exception;
            set
            {
                _exception = value;
                RaisePropertyChanged();
            }
        }
    }

    /// <summary>
    /// Aggregate outcome of updating references in one file. It holds overall flags and timings,
    /// the per-provider results in UpdateReferenceProvidersResults, and flat UpdatedReferences and
    /// ResultPropertiesArray arrays; this class does not keep these arrays in step with each other.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class UpdateReferencesResult : ModelBase
    {
        private string _fileName;

        [DataMember]
        public string FileName
        {
            get => _fileName;
            set
            {
                _fileName = value;
                RaisePropertyChanged();
            }
        }

        private bool _success;

        [DataMember]
        public bool Success
        {
            get => _success;
            set
            {
                _success = value;
                RaisePropertyChanged();
            }
        }

        private string _exception;

        [DataMember]
        public string Exception
        {
            get => _exception;
            set
            {
                _exception = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Set independently of Success; no setter here ties the two flags together.
        /// </summary>
        private bool _providerFailureOccurred;

        [DataMember]
        public bool ProviderFailureOccurred
        {
            get => _providerFailureOccurred;
            set
            {
                _providerFailureOccurred = value;
                RaisePropertyChanged();
            }
        }

        private ComposedFileReference[] _updatedComposedFileReferences;

        [DataMember]
        public ComposedFileReference[] UpdatedComposedFileReferences
        {
            get { return _updatedComposedFileReferences; }
            set
            {
                _updatedComposedFileReferences = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Each entry carries its own UpdatedReferences and ResultProperties, which are separate
        /// arrays from the top-level ones below.
        /// </summary>
        private UpdateReferencesServiceResult[] _updateReferenceProvidersResults;

        [DataMember]
        public UpdateReferencesServiceResult[] UpdateReferenceProvidersResults
        {
            get => _updateReferenceProvidersResults;
            set
            {
                _updateReferenceProvidersResults = value;
                RaisePropertyChanged();
            }
        }

        private UpdatedFileReference[] _updatedReferences;

        [DataMember]
        public UpdatedFileReference[] UpdatedReferences
        {
            get { return _updatedReferences; }
            set
            {
                _updatedReferences = value;
                RaisePropertyChanged();
            }
        }

        private ProviderPropertyResult[] _resultPropertiesArray;

        [DataMember]
        public ProviderPropertyResult[] ResultPropertiesArray
        {
            get => _resultPropertiesArray;
            set
            {
                _resultPropertiesArray = value;
                RaisePropertyChanged();
            }
        }

        private long _elapsedExecutionTime;

        [DataMember]
        public long ElapsedExecutionTime
        {
            get { return _elapsedExecutionTime; }
            set
            {
                _elapsedExecutionTime = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// A second timing value kept apart from ElapsedExecutionTime; this class derives neither
        /// value from the other.
        /// </summary>
        private long _elapsedProviderServiceExecutionTime;

        [DataMember]
        public long ElapsedProviderServiceExecutionTime
        {
            get { return _elapsedProviderServiceExecutionTime; }
            set
            {
                _elapsedProviderServiceExecutionTime = value;
                RaisePropertyChanged();
            }
        }
    }

    /// <summary>
    /// Result from one provider within an update: its name, error text, updated references, result
    /// properties and elapsed time.
    /// </summary>
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public class UpdateReferencesServiceResult : ModelBase
    {
        private string _name;

        [DataMember]
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged();
            }
        }

        private string _exception;

        [DataMember]
        public string Exception
        {
            get => _exception;
            set
            {
                _exception = value;
                RaisePropertyChanged();
            }
        }

        private UpdatedFileReference[] _updatedReferences;

        [DataMember]
        public UpdatedFileReference[] UpdatedReferences
        {
            get => _updatedReferences;
            set
            {
                _updatedReferences = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Marks a failure among this provider's UpdatedReferences; it is a plain flag and is not
        /// computed from that array.
        /// </summary>
        private bool _updatedReferenceFailureOccurred;

        [DataMember]
        public bool UpdatedReferenceFailureOccurred
        {
            get => _updatedReferenceFailureOccurred;
            set
            {
                _updatedReferenceFailureOccurred = value;
                RaisePropertyChanged();
            }
        }

        private ProviderPropertyResult[] _resultProperties;

        [DataMember]
        public ProviderPropertyResult[] ResultProperties
        {
            get => _resultProperties;
            set
            {
                _resultProperties = value;
                RaisePropertyChanged();
            }
        }

        private long _elapsedTime;
        [DataMember]
        public long ElapsedTime
        {
            get { return _elapsedTime; }
            set
            {
                _elapsedTime = value;
                RaisePropertyChanged();
            }
        }
    }
}
