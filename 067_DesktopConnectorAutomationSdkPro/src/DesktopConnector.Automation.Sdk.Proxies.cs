#pragma warning disable CS0108

using Thrift.Protocol;

namespace DesktopConnector.Automation.Sdk.Proxies
{
    public partial class ServiceContract
    {
        public partial class InternalStructs
        {
            public partial class SetFolderMonitorEnablement_args : Thrift.Protocol.TBase, Thrift.Protocol.TUnionBase
            {
                /// <summary>
                /// Tracks whether Request has been assigned; as a struct its flag starts false, so
                /// a freshly constructed instance reports nothing set.
                /// </summary>
                public struct Isset
                {
                    public bool request;
                }

                /// <summary>
                /// Builds a debug string by letting the nested request append itself to the same
                /// StringBuilder; with no request set the result is just
                /// SetFolderMonitorEnablement_args() with empty parentheses.
                /// </summary>
                public override string ToString()
                {
                    System.Text.StringBuilder __sb = new("SetFolderMonitorEnablement_args(");
                    // __tmp3 counts the fields already printed so a separator goes only between
                    // fields; with post-increment the first field sees 0 and gets no leading
                    // comma.
                    int __tmp3 = 0;
                    // Both checks are needed: the flag is true with a null value if Request was
                    // assigned null, and since __isset is public a caller can also clear the flag
                    // while a value is still held.
                    if ((Request != null) && __isset.request)
                    {
                        if (0 < __tmp3++) { __sb.Append(", "); }
                        __sb.Append("Request: ");
                        // The builder is passed down so the nested struct writes its text into the
                        // same buffer instead of returning a separate string.
                        Request.ToString(__sb);
                    }
                    // The closing parenthesis is appended whether or not any field was printed.
                    __sb.Append(')');
                    return __sb.ToString();
                }
            }

            public partial class SetFolderMonitorEnablement_result : Thrift.Protocol.TBase, Thrift.Protocol.TUnionBase
            {
                /// <summary>
                /// __isset is a public field, so callers can read or reset the flags directly; in
                /// this class only the Ex setter turns the ex flag on.
                /// </summary>
                public Isset __isset;
                public struct Isset
                {
                    public bool ex;
                }

                /// <summary>
                /// Backing store for Ex; code here assigns it only through the property, so the
                /// value and its flag change together.
                /// </summary>
                private DesktopConnector.Automation.Sdk.Proxies.AutomationException _ex;

                public DesktopConnector.Automation.Sdk.Proxies.AutomationException Ex
                {
                    get => _ex;
                    // Assigning Ex, even to null, marks it present; WriteAsync, GetHashCode and
                    // ToString then still skip it because it is null, while Equals does compare
                    // it.
                    set
                    {
                        __isset.ex = true;
                        _ex = value;
                    }
                }

                /// <summary>
                /// Leaves Ex null and its flag false, which ReadAsync builds on: after a read, the
                /// flag is true only if field 1 arrived with struct type.
                /// </summary>
                public SetFolderMonitorEnablement_result()
                {
                }

                /// <summary>
                /// Fills this instance from the protocol: reads the struct header, loops over field
                /// headers until Stop, dispatches on the field ID, then reads the struct footer.
                /// Field 1 of struct type becomes a new AutomationException; anything else,
                /// including field 1 sent with another type, is skipped, so input carrying extra or
                /// unexpected fields can still be read.
                /// </summary>
                public async System.Threading.Tasks.Task ReadAsync(Thrift.Protocol.TProtocol iprot, System.Threading.CancellationToken cancellationToken)
                {
                    // The depth counter is raised before any reading and lowered in finally, which
                    // lets the protocol enforce its nesting limit on nested struct reads and
                    // restores the counter even when a read throws or is cancelled.
                    iprot.IncrementRecursionDepth();
                    try
                    {
                        Thrift.Protocol.Entities.TField field;
                        await iprot.ReadStructBeginAsync(cancellationToken);
                        while (true)
                        {
                            field = await iprot.ReadFieldBeginAsync(cancellationToken);
                            // A Stop-typed header ends the struct and carries no body, so the loop
                            // leaves before calling ReadFieldEndAsync for it.
                            if (field.Type == Thrift.Protocol.Entities.TType.Stop) { 
                                break;
                            }

                            switch (field.ID)
                            {
                                // Example: a header with ID 1 and type Struct allocates a fresh
                                // exception, reads it, and the setter marks ex present; a header
                                // with ID 1 and type I32 goes to the else branch and leaves Ex and
                                // its flag untouched.
                                case 1:
                                    if (field.Type == Thrift.Protocol.Entities.TType.Struct)
                                    {
                                        // A new object is created per occurrence, so if field 1
                                        // appears twice the later value replaces the earlier one.
                                        Ex = new DesktopConnector.Automation.Sdk.Proxies.AutomationException();
                                        await Ex.ReadAsync(iprot, cancellationToken);
                                    }
                                    else
                                    {
                                        // SkipAsync consumes the value according to its declared
                                        // type, which keeps the stream positioned at the next
                                        // field header.
                                        await Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                                    }
                                    break;
                                default: 
                                    // Unknown field IDs are consumed and dropped rather than
                                    // treated as an error.
                                    await Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                                    break;
                            }

                            // Runs after every non-stop field, skipped ones included, to pair with
                            // ReadFieldBeginAsync.
                            await iprot.ReadFieldEndAsync(cancellationToken);
                        }

                        await iprot.ReadStructEndAsync(cancellationToken);
                    }
                    finally
                    {
                        iprot.DecrementRecursionDepth();
                    }
                }

                /// <summary>
                /// Serialises this instance as a struct header, field 1 only when ex is flagged and
                /// Ex is non-null, then the stop marker and struct footer. With nothing set the
                /// output is an empty struct, which ReadAsync reads back as an instance with no
                /// flags set.
                /// </summary>
                public async System.Threading.Tasks.Task WriteAsync(Thrift.Protocol.TProtocol oprot, System.Threading.CancellationToken cancellationToken)
                {
                    oprot.IncrementRecursionDepth();
                    try
                    {
                        var struc = new Thrift.Protocol.Entities.TStruct("SetFolderMonitorEnablement_result");
                        await oprot.WriteStructBeginAsync(struc, cancellationToken);
                        // One TField object is reused; its Name, Type and ID are assigned just
                        // before the header that uses them.
                        var field = new Thrift.Protocol.Entities.TField();

                        if (this.__isset.ex && this.Ex != null)
                        {
                            field.Name = "Ex";
                            field.Type = Thrift.Protocol.Entities.TType.Struct;
                            // ID 1 and type Struct must match the case in ReadAsync, otherwise the
                            // receiving side would skip the value instead of reading it.
                            field.ID = 1;
                            await oprot.WriteFieldBeginAsync(field, cancellationToken);
                            await Ex.WriteAsync(oprot, cancellationToken);
                            await oprot.WriteFieldEndAsync(cancellationToken);
                        }

                        // The stop marker is written unconditionally; ReadAsync needs it to end
                        // its field loop.
                        await oprot.WriteFieldStopAsync(cancellationToken);
                        await oprot.WriteStructEndAsync(cancellationToken);
                    }
                    finally
                    {
                        oprot.DecrementRecursionDepth();
                    }
                }

                /// <summary>
                /// Two results are equal when their ex flags match and, if set, their Ex values are
                /// equal under Object.Equals, which treats two nulls as equal. Ex is compared only
                /// when flagged, so a value left behind a cleared flag does not affect the outcome.
                /// </summary>
                public override bool Equals(object that)
                {
                    if (that is not SetFolderMonitorEnablement_result other) return false;
                    if (ReferenceEquals(this, other)) return true;
                    // Example: an instance whose Ex was assigned null and one whose Ex was never
                    // assigned are unequal here, because their flags differ even though both
                    // values are null.
                    return ((__isset.ex == other.__isset.ex) && ((!__isset.ex) || (System.Object.Equals(Ex, other.Ex))));
                }

                /// <summary>
                /// Starts from 157 and, for a field that is flagged and non-null, multiplies by 397
                /// and adds that field's hash; unchecked lets the arithmetic wrap instead of
                /// throwing in a checked build. Example: with no Ex the result is 157, and with an
                /// Ex whose hash is 5 it is 157 * 397 + 5 = 62334.
                /// </summary>
                public override int GetHashCode() {
                    int hashcode = 157;
                    unchecked {
                        if ((Ex != null) && __isset.ex)
                        {
                            hashcode = (hashcode * 397) + Ex.GetHashCode();
                        }
                    }
                    return hashcode;
                }

                /// <summary>
                /// Prints the exception only when it is flagged and non-null, so a result with no
                /// Ex prints as SetFolderMonitorEnablement_result().
                /// </summary>
                public override string ToString()
                {
                    System.Text.StringBuilder __sb = new("SetFolderMonitorEnablement_result(");
                    int __tmp17 = 0;
                    if ((Ex != null) && __isset.ex)
                    {
                        if (0 < __tmp17++) { __sb.Append(", "); }
                        __sb.Append("Ex: ");
                        Ex.ToString(__sb);
                    }
                    __sb.Append(')');
                    return __sb.ToString();
                }
            }

            public partial class EnsureNoJobs_args : Thrift.Protocol.TBase, Thrift.Protocol.TUnionBase
            {
                /// <summary>
                /// A single flag, raised by the Request setter, including when ReadAsync assigns
                /// through that setter.
                /// </summary>
                public Isset __isset;
                public struct Isset
                {
                    public bool request;
                }

                /// <summary>
                /// Backing store for Request; the property below pairs every assignment with
                /// raising the flag.
                /// </summary>
                private DesktopConnector.Automation.Sdk.Proxies.EnsureNoJobsRequest _request;

                public DesktopConnector.Automation.Sdk.Proxies.EnsureNoJobsRequest Request
                {
                    get => _request;
                    // Any assignment marks the request present, null included; a present but null
                    // request is still omitted by WriteAsync and ToString.
                    set
                    {
                        __isset.request = true;
                        _request = value;
                    }
                }

                /// <summary>
                /// Starts with no request and the flag cleared, so an args object sent without
                /// assigning Request serialises as an empty struct.
                /// </summary>
                public EnsureNoJobs_args()
                {
                }

                /// <summary>
                /// Uses the same loop as the result classes: field 1 with struct type becomes a new
                /// EnsureNoJobsRequest read from the stream, and every other ID or type is skipped
                /// by its declared type.
                /// </summary>
                public async System.Threading.Tasks.Task ReadAsync(Thrift.Protocol.TProtocol iprot, System.Threading.CancellationToken cancellationToken)
                {
                    iprot.IncrementRecursionDepth();
                    try
                    {
                        Thrift.Protocol.Entities.TField field;
                        await iprot.ReadStructBeginAsync(cancellationToken);
                        while (true)
                        {
                            field = await iprot.ReadFieldBeginAsync(cancellationToken);
                            if (field.Type == Thrift.Protocol.Entities.TType.Stop) { 
                                break;
                            }

                            switch (field.ID)
                            {
                                case 1:
                                    if (field.Type == Thrift.Protocol.Entities.TType.Struct)
                                    {
                                        // The nested ReadAsync continues on the same protocol, so
                                        // the request's own fields and stop marker are consumed
                                        // before this loop reads its next header.
                                        Request = new DesktopConnector.Automation.Sdk.Proxies.EnsureNoJobsRequest();
                                        await Request.ReadAsync(iprot, cancellationToken);
                                    }
                                    else
                                    {
                                        await Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                                    }
                                    break;
                                default: 
                                    await Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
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

                /// <summary>
                /// Writes field 1 only when Request is non-null and flagged, then the stop marker;
                /// the null test comes first here, the reverse of the result classes, with the same
                /// effect.
                /// </summary>
                public async System.Threading.Tasks.Task WriteAsync(Thrift.Protocol.TProtocol oprot, System.Threading.CancellationToken cancellationToken)
                {
                    oprot.IncrementRecursionDepth();
                    try
                    {
                        var struc = new Thrift.Protocol.Entities.TStruct("EnsureNoJobs_args");
                        await oprot.WriteStructBeginAsync(struc, cancellationToken);
                        var field = new Thrift.Protocol.Entities.TField();
                        if ((Request != null) && __isset.request)
                        {
                            // The header name written is lowercase request while ToString labels
                            // it Request; ReadAsync dispatches only on ID and type, so the name
                            // plays no part in reading it back.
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

                /// <summary>
                /// Equal when the request flags match and, if set, the two requests are equal under
                /// Object.Equals; two instances that never had Request assigned compare equal.
                /// </summary>
                public override bool Equals(object that)
                {
                    if (that is not EnsureNoJobs_args other) return false;
                    if (ReferenceEquals(this, other)) return true;
                    return ((__isset.request == other.__isset.request) && ((!__isset.request) || (System.Object.Equals(Request, other.Request))));
                }

                /// <summary>
                /// Same 157 and 397 scheme as the other classes; a flagged but null request leaves
                /// the hash at 157, consistent with Equals treating two null requests as equal.
                /// </summary>
                public override int GetHashCode() {
                    int hashcode = 157;
                    unchecked {
                        if ((Request != null) && __isset.request)
                        {
                            hashcode = (hashcode * 397) + Request.GetHashCode();
                        }
                    }
                    return hashcode;
                }

                /// <summary>
                /// Yields EnsureNoJobs_args(Request: ...) with the nested request's own text, or
                /// EnsureNoJobs_args() when no non-null request is flagged.
                /// </summary>
                public override string ToString()
                {
                    System.Text.StringBuilder __sb = new("EnsureNoJobs_args(");
                    int __tmp5 = 0;
                    if ((Request != null) && __isset.request)
                    {
                        if (0 < __tmp5++) { __sb.Append(", "); }
                        __sb.Append("Request: ");
                        Request.ToString(__sb);
                    }
                    __sb.Append(')');
                    return __sb.ToString();
                }
            }

            public partial class EnsureNoJobs_result : Thrift.Protocol.TBase, Thrift.Protocol.TUnionBase
            {
                /// <summary>
                /// Holds only the ex flag; no success value is declared for this result, so a reply
                /// carries either an exception or nothing.
                /// </summary>
                public Isset __isset;
                public struct Isset
                {
                    public bool ex;
                }

                private DesktopConnector.Automation.Sdk.Proxies.AutomationException _ex;

                /// <summary>
                /// The setter ties the flag to assignment; ReadAsync uses it as well, so a
                /// deserialised exception is marked present.
                /// </summary>
                public DesktopConnector.Automation.Sdk.Proxies.AutomationException Ex
                {
                    get => _ex;
                    set
                    {
                        __isset.ex = true;
                        _ex = value;
                    }
                }

                public EnsureNoJobs_result()
                {
                }

                /// <summary>
                /// Reads until Stop, turning field 1 of struct type into an AutomationException and
                /// skipping any other ID or mismatched type; the finally block restores the depth
                /// counter however the read ends.
                /// </summary>
                public async System.Threading.Tasks.Task ReadAsync(Thrift.Protocol.TProtocol iprot, System.Threading.CancellationToken cancellationToken)
                {
                    iprot.IncrementRecursionDepth();
                    try
                    {
                        Thrift.Protocol.Entities.TField field;
                        await iprot.ReadStructBeginAsync(cancellationToken);
                        while (true)
                        {
                            field = await iprot.ReadFieldBeginAsync(cancellationToken);
                            if (field.Type == Thrift.Protocol.Entities.TType.Stop) { 
                                break;
                            }

                            switch (field.ID)
                            {
                                case 1:
                                    if (field.Type == Thrift.Protocol.Entities.TType.Struct)
                                    {
                                        // A fresh exception object is created and filled from the
                                        // stream, so any earlier Ex on this instance is replaced
                                        // rather than merged.
                                        Ex = new DesktopConnector.Automation.Sdk.Proxies.AutomationException();
                                        await Ex.ReadAsync(iprot, cancellationToken);
                                    }
                                    else
                                    {
                                        await Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                                    }
                                    break;
                                default: 
                                    await Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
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

                /// <summary>
                /// Writes the exception as field 1 when flagged and non-null, then always the stop
                /// marker and struct end; with no exception the reply is an empty struct.
                /// </summary>
                public async System.Threading.Tasks.Task WriteAsync(Thrift.Protocol.TProtocol oprot, System.Threading.CancellationToken cancellationToken)
                {
                    oprot.IncrementRecursionDepth();
                    try
                    {
                        var struc = new Thrift.Protocol.Entities.TStruct("EnsureNoJobs_result");
                        await oprot.WriteStructBeginAsync(struc, cancellationToken);
                        var field = new Thrift.Protocol.Entities.TField();

                        // Both conditions must hold; a flag raised by assigning null writes no
                        // field, and reading that output back gives an instance with the flag
                        // cleared.
                        if (this.__isset.ex && this.Ex != null)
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

                /// <summary>
                /// The reference check only short-cuts the common self-comparison; the flag and
                /// value checks below give the same answer for the same object.
                /// </summary>
                public override bool Equals(object that)
                {
                    if (that is not EnsureNoJobs_result other) return false;
                    if (ReferenceEquals(this, other)) return true;
                    return ((__isset.ex == other.__isset.ex) && ((!__isset.ex) || (System.Object.Equals(Ex, other.Ex))));
                }

                /// <summary>
                /// Hash over the flagged, non-null exception only, so instances that Equals calls
                /// equal also hash alike.
                /// </summary>
                public override int GetHashCode() {
                    int hashcode = 157;
                    unchecked {
                        if ((Ex != null) && __isset.ex)
                        {
                            hashcode = (hashcode * 397) + Ex.GetHashCode();
                        }
                    }
                    return hashcode;
                }

                /// <summary>
                /// The separator counter never passes 1 here because there is only one field, so no
                /// comma is ever printed.
                /// </summary>
                public override string ToString()
                {
                    System.Text.StringBuilder __sb = new("EnsureNoJobs_result(");
                    int __tmp7 = 0;
                    if ((Ex != null) && __isset.ex)
                    {
                        if (0 < __tmp7++) { __sb.Append(", "); }
                        __sb.Append("Ex: ");
                        Ex.ToString(__sb);
                    }
                    __sb.Append(')');
                    return __sb.ToString();
                }
            }

            public partial class ScanForLocalChanges_args : Thrift.Protocol.TBase, Thrift.Protocol.TUnionBase
            {
                /// <summary>
                /// Two independent flags, one per argument; either, both or neither may be set.
                /// </summary>
                public Isset __isset;
                public struct Isset
                {
                    public bool request;
                    public bool validation;
                }

                /// <summary>
                /// Backing stores for the two arguments; each is reached through a property that
                /// raises its own flag.
                /// </summary>
                private DesktopConnector.Automation.Sdk.Proxies.ScanForLocalChangesRequest _request;
                private DesktopConnector.Automation.Sdk.Proxies.ScanForLocalChangesValidation _validation;

                public DesktopConnector.Automation.Sdk.Proxies.ScanForLocalChangesRequest Request
                {
                    get => _request;
                    set
                    {
                        // Assigning Request raises only the request flag; the validation flag is
                        // unaffected.
                        __isset.request = true;
                        _request = value;
                    }
                }

                public DesktopConnector.Automation.Sdk.Proxies.ScanForLocalChangesValidation Validation
                {
                    get => _validation;
                    set
                    {
                        // Same pattern for Validation: any assignment, null included, marks it
                        // present.
                        __isset.validation = true;
                        _validation = value;
                    }
                }

                /// <summary>
                /// Both arguments start absent, so a new instance writes an empty struct until one
                /// of them is assigned.
                /// </summary>
                public ScanForLocalChanges_args()
                {
                }

                /// <summary>
                /// Dispatches on field ID: 1 reads a ScanForLocalChangesRequest, 2 reads a
                /// ScanForLocalChangesValidation, each only when the header says Struct. Fields may
                /// arrive in any order, since each header is handled as it comes.
                /// </summary>
                public async System.Threading.Tasks.Task ReadAsync(Thrift.Protocol.TProtocol iprot, System.Threading.CancellationToken cancellationToken)
                {
                    iprot.IncrementRecursionDepth();
                    try
                    {
                        Thrift.Protocol.Entities.TField field;
                        await iprot.ReadStructBeginAsync(cancellationToken);
                        while (true)
                        {
                            field = await iprot.ReadFieldBeginAsync(cancellationToken);
                            if (field.Type == Thrift.Protocol.Entities.TType.Stop) { 
                                break;
                            }

                            switch (field.ID)
                            {
                                case 1:
                                    if (field.Type == Thrift.Protocol.Entities.TType.Struct)
                                    {
                                        Request = new DesktopConnector.Automation.Sdk.Proxies.ScanForLocalChangesRequest();
                                        await Request.ReadAsync(iprot, cancellationToken);
                                    }
                                    else
                                    {
                                        await Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                                    }
                                    break;
                                // Example: headers ID 2 then ID 1 both of type Struct fill
                                // Validation first and Request second, leaving both flags set just
                                // as the reverse order would.
                                case 2:
                                    if (field.Type == Thrift.Protocol.Entities.TType.Struct)
                                    {
                                        Validation = new DesktopConnector.Automation.Sdk.Proxies.ScanForLocalChangesValidation();
                                        await Validation.ReadAsync(iprot, cancellationToken);
                                    }
                                    else
                                    {
                                        await Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                                    }
                                    break;
                                default: 
                                    await Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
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

                /// <summary>
                /// Writes request as field 1 and validation as field 2, each only when flagged and
                /// non-null, then the stop marker; either one may be absent on its own.
                /// </summary>
                public async System.Threading.Tasks.Task WriteAsync(Thrift.Protocol.TProtocol oprot, System.Threading.CancellationToken cancellationToken)
                {
                    oprot.IncrementRecursionDepth();
                    try
                    {
                        var struc = new Thrift.Protocol.Entities.TStruct("ScanForLocalChanges_args");
                        await oprot.WriteStructBeginAsync(struc, cancellationToken);
                        var field = new Thrift.Protocol.Entities.TField();
                        if ((Request != null) && __isset.request)
                        {
                            field.Name = "request";
                            field.Type = Thrift.Protocol.Entities.TType.Struct;
                            field.ID = 1;
                            await oprot.WriteFieldBeginAsync(field, cancellationToken);
                            await Request.WriteAsync(oprot, cancellationToken);
                            await oprot.WriteFieldEndAsync(cancellationToken);
                        }
                        // Checked independently of the request block, so validation is written
                        // even when no request is set.
                        if ((Validation != null) && __isset.validation)
                        {
                            field.Name = "validation";
                            field.Type = Thrift.Protocol.Entities.TType.Struct;
                            field.ID = 2;
                            await oprot.WriteFieldBeginAsync(field, cancellationToken);
                            await Validation.WriteAsync(oprot, cancellationToken);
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

                /// <summary>
                /// Equal only when both pairs agree: matching request flags with equal requests if
                /// set, and matching validation flags with equal validations if set. Example: two
                /// instances with the same request, one with validation set and one without, are
                /// unequal.
                /// </summary>
                public override bool Equals(object that)
                {
                    if (that is not ScanForLocalChanges_args other) return false;
                    if (ReferenceEquals(this, other)) return true;
                    return ((__isset.request == other.__isset.request) && ((!__isset.request) || (System.Object.Equals(Request, other.Request))))
                        && ((__isset.validation == other.__isset.validation) && ((!__isset.validation) || (System.Object.Equals(Validation, other.Validation))));
                }

                /// <summary>
                /// Folds the two fields in a fixed order, so swapping values between them changes
                /// the hash. Example: with request hash 1 and validation hash 2 the result is (157
                /// * 397 + 1) * 397 + 2 = 62330 * 397 + 2 = 24745012; with only validation hash 2
                /// it is 62329 + 2 = 62331.
                /// </summary>
                public override int GetHashCode() {
                    int hashcode = 157;
                    unchecked {
                        if ((Request != null) && __isset.request)
                        {
                            hashcode = (hashcode * 397) + Request.GetHashCode();
                        }
                        if ((Validation != null) && __isset.validation)
                        {
                            hashcode = (hashcode * 397) + Validation.GetHashCode();
                        }
                    }
                    return hashcode;
                }

                /// <summary>
                /// With both arguments set the output is ScanForLocalChanges_args(Request: ...,
                /// Validation: ...); the comma appears because __tmp15 is already 1 when the second
                /// field is reached.
                /// </summary>
                public override string ToString()
                {
                    System.Text.StringBuilder __sb = new("ScanForLocalChanges_args(");
                    int __tmp15 = 0;
                    if ((Request != null) && __isset.request)
                    {
                        if (0 < __tmp15++) { __sb.Append(", "); }
                        __sb.Append("Request: ");
                        Request.ToString(__sb);
                    }
                    if ((Validation != null) && __isset.validation)
                    {
                        if (0 < __tmp15++) { __sb.Append(", "); }
                        __sb.Append("Validation: ");
                        Validation.ToString(__sb);
                    }
                    __sb.Append(')');
                    return __sb.ToString();
                }
            }


            public partial class ScanForLocalChanges_result : Thrift.Protocol.TBase, Thrift.Protocol.TUnionBase
            {
                /// <summary>
                /// Two flags, one for the success value and one for the exception; the class itself
                /// does not stop both from being set.
                /// </summary>
                public Isset __isset;
                public struct Isset
                {
                    public bool success;
                    public bool ex;
                }

                /// <summary>
                /// Backing stores for the response and the exception, each reached through a
                /// flag-raising property.
                /// </summary>
                private DesktopConnector.Automation.Sdk.Proxies.ScanForLocalChangesResponse _success;
                private DesktopConnector.Automation.Sdk.Proxies.AutomationException _ex;

                public DesktopConnector.Automation.Sdk.Proxies.ScanForLocalChangesResponse Success
                {
                    get => _success;
                    set
                    {
                        // Assigning Success raises only its own flag; it does not clear an
                        // exception already held.
                        __isset.success = true;
                        _success = value;
                    }
                }

                public DesktopConnector.Automation.Sdk.Proxies.AutomationException Ex
                {
                    get => _ex;
                    set
                    {
                        // Likewise, assigning Ex leaves any Success value and its flag in place.
                        __isset.ex = true;
                        _ex = value;
                    }
                }

                /// <summary>
                /// Starts with neither outcome set, so a reply containing neither field reads back
                /// as an instance with both flags false.
                /// </summary>
                public ScanForLocalChanges_result()
                {
                }

                /// <summary>
                /// Reads field 0 as a ScanForLocalChangesResponse and field 1 as an
                /// AutomationException, each only when typed Struct; anything else is skipped by
                /// its declared type.
                /// </summary>
                public async System.Threading.Tasks.Task ReadAsync(Thrift.Protocol.TProtocol iprot, System.Threading.CancellationToken cancellationToken)
                {
                    iprot.IncrementRecursionDepth();
                    try
                    {
                        Thrift.Protocol.Entities.TField field;
                        await iprot.ReadStructBeginAsync(cancellationToken);
                        while (true)
                        {
                            field = await iprot.ReadFieldBeginAsync(cancellationToken);
                            if (field.Type == Thrift.Protocol.Entities.TType.Stop) { 
                                break;
                            }

                            switch (field.ID)
                            {
                                // ID 0 carries the success value and ID 1 the exception; if both
                                // appear in the stream both are read and both flags end up set.
                                case 0:
                                    if (field.Type == Thrift.Protocol.Entities.TType.Struct)
                                    {
                                        Success = new DesktopConnector.Automation.Sdk.Proxies.ScanForLocalChangesResponse();
                                        await Success.ReadAsync(iprot, cancellationToken);
                                    }
                                    else
                                    {
                                        await Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                                    }
                                    break;
                                case 1:
                                    if (field.Type == Thrift.Protocol.Entities.TType.Struct)
                                    {
                                        Ex = new DesktopConnector.Automation.Sdk.Proxies.AutomationException();
                                        await Ex.ReadAsync(iprot, cancellationToken);
                                    }
                                    else
                                    {
                                        await Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                                    }
                                    break;
                                default: 
                                    await Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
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

                /// <summary>
                /// Writes at most one outcome, then the stop marker and struct end. Success takes
                /// precedence: once its flag is set the exception branch is never reached.
                /// </summary>
                public async System.Threading.Tasks.Task WriteAsync(Thrift.Protocol.TProtocol oprot, System.Threading.CancellationToken cancellationToken)
                {
                    oprot.IncrementRecursionDepth();
                    try
                    {
                        var struc = new Thrift.Protocol.Entities.TStruct("ScanForLocalChanges_result");
                        await oprot.WriteStructBeginAsync(struc, cancellationToken);
                        var field = new Thrift.Protocol.Entities.TField();

                        // Example: with success flagged and Success null, no field is written and
                        // Ex is ignored even if it is set, so the reply holds only the stop
                        // marker.
                        if (this.__isset.success)
                        {
                            // The null test sits inside the flag test, which is why a flagged but
                            // null Success still blocks the else-if branch for Ex.
                            if (this.Success != null)
                            {
                                field.Name = "Success";
                                field.Type = Thrift.Protocol.Entities.TType.Struct;
                                field.ID = 0;
                                await oprot.WriteFieldBeginAsync(field, cancellationToken);
                                await Success.WriteAsync(oprot, cancellationToken);
                                await oprot.WriteFieldEndAsync(cancellationToken);
                            }
                        }
                        else if (this.__isset.ex && this.Ex != null)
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

                /// <summary>
                /// Compares both outcomes independently, each only when flagged; unlike WriteAsync,
                /// Equals gives Success no precedence, so a differing Ex makes two instances
                /// unequal even when Success matches.
                /// </summary>
                public override bool Equals(object that)
                {
                    if (that is not ScanForLocalChanges_result other) return false;
                    if (ReferenceEquals(this, other)) return true;
                    return ((__isset.success == other.__isset.success) && ((!__isset.success) || (System.Object.Equals(Success, other.Success))))
                        && ((__isset.ex == other.__isset.ex) && ((!__isset.ex) || (System.Object.Equals(Ex, other.Ex))));
                }

                /// <summary>
                /// Folds Success then Ex with the 157 and 397 scheme; either may be left out if
                /// unflagged or null. Example: success hash 3 alone gives 157 * 397 + 3 = 62332.
                /// </summary>
                public override int GetHashCode() {
                    int hashcode = 157;
                    unchecked {
                        if ((Success != null) && __isset.success)
                        {
                            hashcode = (hashcode * 397) + Success.GetHashCode();
                        }
                        if ((Ex != null) && __isset.ex)
                        {
                            hashcode = (hashcode * 397) + Ex.GetHashCode();
                        }
                    }
                    return hashcode;
                }

                /// <summary>
                /// Prints every flagged, non-null outcome, both when both are set, so this text can
                /// show an exception that WriteAsync would not send.
                /// </summary>
                public override string ToString()
                {
                    System.Text.StringBuilder __sb = new("ScanForLocalChanges_result(");
                    int __tmp24 = 0;
                    if ((Success != null) && __isset.success)
                    {
                        if (0 < __tmp24++) { __sb.Append(", "); }
                        __sb.Append("Success: ");
                        Success.ToString(__sb);
                    }
                    if ((Ex != null) && __isset.ex)
                    {
                        if (0 < __tmp24++) { __sb.Append(", "); }
                        __sb.Append("Ex: ");
                        Ex.ToString(__sb);
                    }
                    __sb.Append(')');
                    return __sb.ToString();
                }
            }

            public partial class FixScannedLocalChanges_args : Thrift.Protocol.TBase, Thrift.Protocol.TUnionBase
            {
                /// <summary>
                /// A single flag for the request argument of this call.
                /// </summary>
                public Isset __isset;
                public struct Isset
                {
                    public bool request;
                }

                /// <summary>
                /// Backing store for FixScannedLocalChangesRequest; the property below raises the
                /// flag on every assignment.
                /// </summary>
                private DesktopConnector.Automation.Sdk.Proxies.FixScannedLocalChangesRequest _request;

                public DesktopConnector.Automation.Sdk.Proxies.FixScannedLocalChangesRequest Request
                {
                    get => _request;
                    set
                    {
                        // The flag is raised before the value is stored; both happen in the same
                        // setter, so callers see them change together.
                        __isset.request = true;
                        _request = value;
                    }
                }

                /// <summary>
                /// Starts with no request, so serialising before assignment gives an empty struct.
                /// </summary>
                public FixScannedLocalChanges_args()
                {
                }

                /// <summary>
                /// Reads field 1 as a FixScannedLocalChangesRequest when typed Struct and skips all
                /// else; the depth counter is raised before the struct header and lowered in
                /// finally.
                /// </summary>
                public async System.Threading.Tasks.Task ReadAsync(Thrift.Protocol.TProtocol iprot, System.Threading.CancellationToken cancellationToken)
                {
                    iprot.IncrementRecursionDepth();
                    try
                    {
                        Thrift.Protocol.Entities.TField field;
                        await iprot.ReadStructBeginAsync(cancellationToken);
                        while (true)
                        {
                            field = await iprot.ReadFieldBeginAsync(cancellationToken);
                            if (field.Type == Thrift.Protocol.Entities.TType.Stop) { 
                                break;
                            }

                            switch (field.ID)
                            {
                                case 1:
                                    if (field.Type == Thrift.Protocol.Entities.TType.Struct)
                                    {
                                        // A new request object is made for each occurrence of
                                        // field 1 and filled in place from the stream.
                                        Request = new DesktopConnector.Automation.Sdk.Proxies.FixScannedLocalChangesRequest();
                                        await Request.ReadAsync(iprot, cancellationToken);
                                    }
                                    else
                                    {
                                        await Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                                    }
                                    break;
                                default: 
                                    await Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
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

                /// <summary>
                /// Emits the request as field 1 when flagged and non-null, then the stop marker;
                /// the same TField instance would be reused if more fields followed.
                /// </summary>
                public async System.Threading.Tasks.Task WriteAsync(Thrift.Protocol.TProtocol oprot, System.Threading.CancellationToken cancellationToken)
                {
                    oprot.IncrementRecursionDepth();
                    try
                    {
                        var struc = new Thrift.Protocol.Entities.TStruct("FixScannedLocalChanges_args");
                        await oprot.WriteStructBeginAsync(struc, cancellationToken);
                        var field = new Thrift.Protocol.Entities.TField();
                        if ((Request != null) && __isset.request)
                        {
                            // The lowercase name here and the Request label in ToString differ;
                            // only the ID and type matter to ReadAsync.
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

                /// <summary>
                /// Equal when both request flags match and, if set, the requests compare equal; an
                /// unset request on both sides counts as equal regardless of stored values.
                /// </summary>
                public override bool Equals(object that)
                {
                    if (that is not FixScannedLocalChanges_args other) return false;
                    if (ReferenceEquals(this, other)) return true;
                    return ((__isset.request == other.__isset.request) && ((!__isset.request) || (System.Object.Equals(Request, other.Request))));
                }

                /// <summary>
                /// Starts at 157 and adds the request's hash after multiplying by 397 only when it
                /// is flagged and non-null.
                /// </summary>
                public override int GetHashCode() {
                    int hashcode = 157;
                    unchecked {
                        if ((Request != null) && __isset.request)
                        {
                            hashcode = (hashcode * 397) + Request.GetHashCode();
                        }
                    }
                    return hashcode;
                }

                /// <summary>
                /// Yields FixScannedLocalChanges_args(Request: ...) when a non-null request is
                /// flagged, otherwise empty parentheses.
                /// </summary>
                public override string ToString()
                {
                    System.Text.StringBuilder __sb = new("FixScannedLocalChanges_args(");
                    int __tmp11 = 0;
                    if ((Request != null) && __isset.request)
                    {
                        if (0 < __tmp11++) { __sb.Append(", "); }
                        __sb.Append("Request: ");
                        Request.ToString(__sb);
                    }
                    __sb.Append(')');
                    return __sb.ToString();
                }
            }

            public partial class FixScannedLocalChanges_result : Thrift.Protocol.TBase, Thrift.Protocol.TUnionBase
            {
                /// <summary>
                /// Only an exception flag; this reply has no success payload, so an empty reply
                /// means no exception was sent back.
                /// </summary>
                public Isset __isset;
                public struct Isset
                {
                    public bool ex;
                }

                /// <summary>
                /// Backing store for the exception, written through the Ex property by callers and
                /// by ReadAsync.
                /// </summary>
                private DesktopConnector.Automation.Sdk.Proxies.AutomationException _ex;

                public DesktopConnector.Automation.Sdk.Proxies.AutomationException Ex
                {
                    get => _ex;
                    set
                    {
                        // Raising the flag on assignment is what lets WriteAsync and Equals tell
                        // an exception that was never set from one that was read or assigned.
                        __isset.ex = true;
                        _ex = value;
                    }
                }

                /// <summary>
                /// Starts with no exception and the flag cleared.
                /// </summary>
                public FixScannedLocalChanges_result()
                {
                }

                /// <summary>
                /// Reads until the Stop header, filling Ex from field 1 when it is typed Struct and
                /// skipping any other field; ReadStructEndAsync runs only after the loop ends
                /// normally.
                /// </summary>
                public async System.Threading.Tasks.Task ReadAsync(Thrift.Protocol.TProtocol iprot, System.Threading.CancellationToken cancellationToken)
                {
                    iprot.IncrementRecursionDepth();
                    try
                    {
                        Thrift.Protocol.Entities.TField field;
                        await iprot.ReadStructBeginAsync(cancellationToken);
                        while (true)
                        {
                            field = await iprot.ReadFieldBeginAsync(cancellationToken);
                            if (field.Type == Thrift.Protocol.Entities.TType.Stop) { 
                                break;
                            }

                            switch (field.ID)
                            {
                                case 1:
                                    if (field.Type == Thrift.Protocol.Entities.TType.Struct)
                                    {
                                        // The exception is constructed empty and then populated by
                                        // its own ReadAsync on the same protocol.
                                        Ex = new DesktopConnector.Automation.Sdk.Proxies.AutomationException();
                                        await Ex.ReadAsync(iprot, cancellationToken);
                                    }
                                    else
                                    {
                                        await Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                                    }
                                    break;
                                default: 
                                    await Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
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

                /// <summary>
                /// Writes the exception as field 1 when it is flagged and non-null, then closes the
                /// struct with the stop marker.
                /// </summary>
                public async System.Threading.Tasks.Task WriteAsync(Thrift.Protocol.TProtocol oprot, System.Threading.CancellationToken cancellationToken)
                {
                    oprot.IncrementRecursionDepth();
                    try
                    {
                        var struc = new Thrift.Protocol.Entities.TStruct("FixScannedLocalChanges_result");
                        await oprot.WriteStructBeginAsync(struc, cancellationToken);
                        var field = new Thrift.Protocol.Entities.TField();

                        // A flagged null exception is not written; after a round trip the reader
                        // sees the flag cleared.
                        if (this.__isset.ex && this.Ex != null)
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

                /// <summary>
                /// Compares flags first, so one instance holding an unflagged value and one holding
                /// nothing still compare equal.
                /// </summary>
                public override bool Equals(object that)
                {
                    if (that is not FixScannedLocalChanges_result other) return false;
                    if (ReferenceEquals(this, other)) return true;
                    return ((__isset.ex == other.__isset.ex) && ((!__isset.ex) || (System.Object.Equals(Ex, other.Ex))));
                }

                /// <summary>
                /// Hash is 157 when no exception is flagged or it is null, otherwise 157 * 397 plus
                /// the exception's hash, wrapping on overflow.
                /// </summary>
                public override int GetHashCode() {
                    int hashcode = 157;
                    unchecked {
                        if ((Ex != null) && __isset.ex)
                        {
                            hashcode = (hashcode * 397) + Ex.GetHashCode();
                        }
                    }
                    return hashcode;
                }

                /// <summary>
                /// Prints FixScannedLocalChanges_result(Ex: ...) when an exception is present and
                /// non-null, otherwise empty parentheses.
                /// </summary>
                public override string ToString()
                {
                    System.Text.StringBuilder __sb = new("FixScannedLocalChanges_result(");
                    int __tmp17 = 0;
                    if ((Ex != null) && __isset.ex)
                    {
                        if (0 < __tmp17++) { __sb.Append(", "); }
                        __sb.Append("Ex: ");
                        Ex.ToString(__sb);
                    }
                    __sb.Append(')');
                    return __sb.ToString();
                }
            }

            public partial class ValidateLocalSyncStatus_args : Thrift.Protocol.TBase, Thrift.Protocol.TUnionBase
            {
                /// <summary>
                /// Per-field presence flags for this call's arguments, following the same pattern
                /// as the classes above.
                /// </summary>
                public Isset __isset;

                /// <summary>
                /// Holds the ValidateLocalSyncStatusRequest sent as this call's argument.
                /// </summary>
                private DesktopConnector.Automation.Sdk.Proxies.ValidateLocalSyncStatusRequest _request;
            }
        }
    }
}
