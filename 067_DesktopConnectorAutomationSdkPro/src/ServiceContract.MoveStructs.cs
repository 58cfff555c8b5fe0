/*
 * Serializes and deserializes the argument and result structs of several remote operations over an
 * Apache Thrift TProtocol. Classes that carry data hold private backing fields plus a public Isset
 * struct whose flags the property setters raise, and the Read, Write, Equals, GetHashCode and
 * ToString members consult those flags to decide whether a field is present. ReadAsync walks
 * incoming fields until a Stop marker, dispatching on the numeric field ID and skipping unknown
 * IDs or unexpected wire types. WriteAsync emits only fields that are both flagged and non-null,
 * then a Stop marker. Every read and write brackets its work with recursion-depth increments and
 * decrements on the protocol it was given, so nested child structs count against the same depth.
 */
using Thrift.Protocol;

namespace DesktopConnector.Automation.Sdk.Proxies
{
    public partial class ServiceContract
    {
        public partial class InternalStructs
        {
            /// <summary>
            /// The result type for the 'WaitForDeleteFile' operation.
            /// This type is used internally by the Apache Thrift framework and thus will not be visible to you.
            /// For use of this type please consider using the WaitForDeleteFileAsync() extension method and await the resulting Task.
            /// </summary>
            public partial class WaitForDeleteFile_result : global::Thrift.Protocol.TBase, global::Thrift.Protocol.TUnionBase
            {
                /// <summary>
                /// The ex flag records whether Ex has been assigned; Equals, GetHashCode and
                /// ToString below test it through __isset, so an exception that was never assigned
                /// is treated as absent rather than compared or printed.
                /// </summary>
                public struct Isset
                {
                    public bool ex;
                }

                /// <summary>
                /// Two results compare equal when their ex flags match and, if the flag is set,
                /// their Ex values are equal under Object.Equals, which also accepts null on one or
                /// both sides. When both flags are clear the Ex values are never looked at, so two
                /// unset results are equal whatever their backing fields hold.
                /// </summary>
                public override bool Equals(object that)
                {
                    // The as-cast yields null for a null argument or any other type, so both cases
                    // return false on the next line instead of throwing.
                    var other = that as WaitForDeleteFile_result;
                    if (other == null) return false;
                    // Same-reference shortcut skips the field comparison; the result would be true
                    // anyway.
                    if (ReferenceEquals(this, other)) return true;
                    return ((__isset.ex == other.__isset.ex) && ((!__isset.ex) || (System.Object.Equals(Ex, other.Ex))));
                }

                /// <summary>
                /// Hash starts from 157 and folds in the Ex hash only when Ex is flagged and
                /// non-null, which keeps it consistent with Equals: a flagged-but-null Ex and an
                /// unflagged one both hash to 157. Example: an Ex whose hash is 10 gives 157 * 397
                /// + 10 = 62339.
                /// </summary>
                public override int GetHashCode()
                {
                    int hashcode = 157;
                    // unchecked lets the multiply-and-add wrap around on overflow instead of
                    // throwing, even when the project is compiled with overflow checking.
                    unchecked
                    {
                        if (Ex != null && __isset.ex)
                        {
                            hashcode = (hashcode * 397) + Ex.GetHashCode();
                        }
                    }
                    return hashcode;
                }

                /// <summary>
                /// Builds the text in one StringBuilder, letting Ex append itself into the same
                /// builder rather than returning a separate string. With no flagged, non-null Ex
                /// the output is just the type name followed by empty parentheses.
                /// </summary>
                public override string ToString()
                {
                    var tmp0 = new System.Text.StringBuilder("WaitForDeleteFile_result(");
                    // Counts fields already written so separators go only between fields.
                    int tmp1 = 0;
                    if (Ex != null && __isset.ex)
                    {
                        // The post-increment compares before counting: the first field sees 0 and
                        // gets no leading comma, any later field sees 1 or more and gets one. With
                        // a single possible field the comma branch is never taken here.
                        if (0 < tmp1++) { tmp0.Append(", "); }
                        tmp0.Append("Ex: ");
                        Ex.ToString(tmp0);
                    }
                    tmp0.Append(')');
                    return tmp0.ToString();
                }
            }

            /// <summary>
            /// Argument struct with two optional child structs: a request at field ID 1 and a
            /// validation at field ID 2. The IDs, not the names, are what ReadAsync dispatches on,
            /// so they must match those used by the other end of the connection.
            /// </summary>
            public class WaitForMoveFile_args : global::Thrift.Protocol.TBase, global::Thrift.Protocol.TUnionBase
            {
                /// <summary>
                /// Backing field for field ID 1; assigning it directly inside the class would
                /// bypass the isset flag that the property setter raises.
                /// </summary>
                private WaitForMoveFileRequest _request;
                /// <summary>
                /// Backing field for field ID 2, kept in step with __isset.validation by the
                /// Validation setter.
                /// </summary>
                private WaitForMoveFileValidation _validation;
                /// <summary>
                /// Public so callers can clear a flag by hand; because Isset is a struct stored
                /// inline, writing __isset.request changes this object's own flag, and clearing it
                /// makes WriteAsync, Equals, GetHashCode and ToString ignore Request without
                /// touching its value.
                /// </summary>
                public Isset __isset;
                /// <summary>
                /// One flag per field; both start false, so a freshly constructed instance reports
                /// no fields present.
                /// </summary>
                public struct Isset
                {
                    public bool request;
                    public bool validation;
                }
                /// <summary>
                /// Setting Request raises its flag even when the new value is null. WriteAsync
                /// still omits a null Request, but Equals treats the field as present and compares
                /// null against the other side.
                /// </summary>
                public WaitForMoveFileRequest Request
                {
                    get
                    {
                        return _request;
                    }
                    set
                    {
                        // The flag is raised before the value is stored; there is no setter path
                        // that lowers it again.
                        __isset.request = true;
                        this._request = value;
                    }
                }
                /// <summary>
                /// Same pattern as Request: any assignment, null included, marks validation as
                /// present.
                /// </summary>
                public WaitForMoveFileValidation Validation
                {
                    get
                    {
                        return _validation;
                    }
                    set
                    {
                        __isset.validation = true;
                        this._validation = value;
                    }
                }

                /// <summary>
                /// Leaves both fields null and both flags false; such an instance writes an empty
                /// struct that contains only the Stop marker.
                /// </summary>
                public WaitForMoveFile_args()
                {
                }

                /// <summary>
                /// Reads fields in whatever order they arrive until the Stop marker. A known ID
                /// with the expected Struct type is read into a fresh child object; a known ID with
                /// another type, or any unknown ID, is skipped so the stream stays aligned. If the
                /// same ID appears twice, the later value replaces the earlier one. Fields absent
                /// from the stream keep their current values and flags, so reading into a reused
                /// instance can leave stale values behind.
                /// </summary>
                public async global::System.Threading.Tasks.Task ReadAsync(global::Thrift.Protocol.TProtocol iprot, global::System.Threading.CancellationToken cancellationToken)
                {
                    // The protocol tracks nesting depth across this struct and the child structs
                    // it reads; the finally block lowers it again so an exception part-way through
                    // does not leave the counter raised for later reads on the same protocol.
                    iprot.IncrementRecursionDepth();
                    try
                    {
                        await iprot.ReadStructBeginAsync(cancellationToken);
                        global::Thrift.Protocol.Entities.TField field;
                        // Loops field by field; the only normal exit is the Stop type on the next
                        // lines, so a stream that ends early surfaces as an error from the
                        // protocol rather than a silent stop.
                        while (true)
                        {
                            field = await iprot.ReadFieldBeginAsync(cancellationToken);
                            if (field.Type == global::Thrift.Protocol.Entities.TType.Stop)
                            {
                                break;
                            }

                            switch (field.ID)
                            {
                                case 1:
                                    // Guards against a peer that sends ID 1 with a non-struct
                                    // type; reading it as a struct would misinterpret the bytes.
                                    if (field.Type == global::Thrift.Protocol.Entities.TType.Struct)
                                    {
                                        // Assigning through the property raises __isset.request
                                        // before the child is read, so if the child read throws,
                                        // Request is left as a partly filled object with its flag
                                        // set.
                                        Request = new WaitForMoveFileRequest();
                                        await Request.ReadAsync(iprot, cancellationToken);
                                    }
                                    else
                                    {
                                        // SkipAsync consumes the whole value of the given type,
                                        // including any nested contents, so the next
                                        // ReadFieldBeginAsync starts at a real field header.
                                        await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                                    }
                                    break;
                                case 2:
                                    if (field.Type == global::Thrift.Protocol.Entities.TType.Struct)
                                    {
                                        Validation = new WaitForMoveFileValidation();
                                        await Validation.ReadAsync(iprot, cancellationToken);
                                    }
                                    else
                                    {
                                        await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                                    }
                                    break;
                                default:
                                    // Unknown IDs are skipped rather than rejected, letting a peer
                                    // send fields this class does not know about.
                                    await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                                    break;
                            }

                            // Called after every field, read or skipped, to keep the protocol's
                            // per-field state balanced.
                            await iprot.ReadFieldEndAsync(cancellationToken);
                        }

                        // Closes the struct only after the Stop marker has been seen.
                        await iprot.ReadStructEndAsync(cancellationToken);
                    }
                    finally
                    {
                        iprot.DecrementRecursionDepth();
                    }
                }

                /// <summary>
                /// Writes a struct header, then each present field as header, child body and field
                /// end, then the Stop marker and struct end. One TField value is reused and
                /// overwritten for every field, since each header is written out before the next
                /// field changes it.
                /// </summary>
                public async global::System.Threading.Tasks.Task WriteAsync(global::Thrift.Protocol.TProtocol oprot, global::System.Threading.CancellationToken cancellationToken)
                {
                    // Paired with the decrement in finally so the depth count returns to its
                    // previous value even if a child write throws.
                    oprot.IncrementRecursionDepth();
                    try
                    {
                        var struc = new global::Thrift.Protocol.Entities.TStruct("WaitForMoveFile_args");
                        await oprot.WriteStructBeginAsync(struc, cancellationToken);
                        var field = new global::Thrift.Protocol.Entities.TField();
                        // Both conditions are required: a Request that is flagged but null is left
                        // out of the stream, so the reader sees the field as missing rather than
                        // receiving a null.
                        if (Request != null && __isset.request)
                        {
                            field.Name = "request";
                            field.Type = global::Thrift.Protocol.Entities.TType.Struct;
                            // Field ID 1 here must match case 1 in ReadAsync; the name and type
                            // travel in the header but the reader dispatches on the ID.
                            field.ID = 1;
                            await oprot.WriteFieldBeginAsync(field, cancellationToken);
                            await Request.WriteAsync(oprot, cancellationToken);
                            await oprot.WriteFieldEndAsync(cancellationToken);
                        }

                        // Validation is written second as ID 2, after Request; readers accept
                        // fields in any order.
                        if (Validation != null && __isset.validation)
                        {
                            field.Name = "validation";
                            field.Type = global::Thrift.Protocol.Entities.TType.Struct;
                            field.ID = 2;
                            await oprot.WriteFieldBeginAsync(field, cancellationToken);
                            await Validation.WriteAsync(oprot, cancellationToken);
                            await oprot.WriteFieldEndAsync(cancellationToken);
                        }

                        // The reader's loop ends only on this marker; without it the reader would
                        // treat whatever bytes follow as further fields.
                        await oprot.WriteFieldStopAsync(cancellationToken);
                        await oprot.WriteStructEndAsync(cancellationToken);
                    }
                    finally
                    {
                        oprot.DecrementRecursionDepth();
                    }
                }

                /// <summary>
                /// Field-by-field comparison: for each field the flags must match, and the values
                /// are compared only when the flag is set. Example: two instances with only
                /// Validation flagged and equal validations are equal even if one holds an
                /// unflagged Request.
                /// </summary>
                public override bool Equals(object that)
                {
                    var other = that as WaitForMoveFile_args;
                    if (other == null) return false;
                    if (ReferenceEquals(this, other)) return true;
                    return ((__isset.request == other.__isset.request) && ((!__isset.request) || (System.Object.Equals(Request, other.Request))))
                        && ((__isset.validation == other.__isset.validation) && ((!__isset.validation) || (System.Object.Equals(Validation, other.Validation))));
                }

                /// <summary>
                /// Folds each flagged, non-null field in declaration order: hash = hash * 397 +
                /// child hash. Example: Request hash 1 and Validation hash 2 give (157 * 397 + 1) *
                /// 397 + 2 = 24745012; with only Validation present (hash 2) it is 157 * 397 + 2 =
                /// 62331, because an absent field is skipped rather than adding zero.
                /// </summary>
                public override int GetHashCode()
                {
                    int hashcode = 157;
                    unchecked
                    {
                        if (Request != null && __isset.request)
                        {
                            hashcode = (hashcode * 397) + Request.GetHashCode();
                        }
                        if (Validation != null && __isset.validation)
                        {
                            hashcode = (hashcode * 397) + Validation.GetHashCode();
                        }
                    }
                    return hashcode;
                }

                /// <summary>
                /// Prints only flagged, non-null fields, each child appending itself into the
                /// shared builder. Example: with only Validation present the output starts
                /// "WaitForMoveFile_args(Validation: " with no leading comma, because the counter
                /// is still 0 when that field is reached.
                /// </summary>
                public override string ToString()
                {
                    var tmp8 = new System.Text.StringBuilder("WaitForMoveFile_args(");
                    int tmp9 = 0;
                    if (Request != null && __isset.request)
                    {
                        if (0 < tmp9++) { tmp8.Append(", "); }
                        tmp8.Append("Request: ");
                        Request.ToString(tmp8);
                    }
                    if (Validation != null && __isset.validation)
                    {
                        if (0 < tmp9++) { tmp8.Append(", "); }
                        tmp8.Append("Validation: ");
                        Validation.ToString(tmp8);
                    }
                    tmp8.Append(')');
                    return tmp8.ToString();
                }
            }

            /// <summary>
            /// Result struct that carries a single optional field, an AutomationException at ID 1;
            /// an instance with no exception set reads and writes as an empty struct holding just
            /// the Stop marker.
            /// </summary>
            public class WaitForMoveFile_result : global::Thrift.Protocol.TBase, global::Thrift.Protocol.TUnionBase
            {
                /// <summary>
                /// Backing field for the exception; the Ex setter is what keeps __isset.ex in step
                /// with it.
                /// </summary>
                private AutomationException _ex;
                public Isset __isset;
                public struct Isset
                {
                    public bool ex;
                }
                /// <summary>
                /// Any assignment, null included, marks the exception as present for Equals;
                /// WriteAsync still drops a null value.
                /// </summary>
                public AutomationException Ex
                {
                    get
                    {
                        return _ex;
                    }
                    set
                    {
                        __isset.ex = true;
                        this._ex = value;
                    }
                }

                public WaitForMoveFile_result()
                {
                }

                /// <summary>
                /// Reads until the Stop marker; only ID 1 with Struct type fills Ex, with a newly
                /// created AutomationException reading its own body from the same protocol, and
                /// everything else is skipped.
                /// </summary>
                public async global::System.Threading.Tasks.Task ReadAsync(global::Thrift.Protocol.TProtocol iprot, global::System.Threading.CancellationToken cancellationToken)
                {
                    iprot.IncrementRecursionDepth();
                    try
                    {
                        await iprot.ReadStructBeginAsync(cancellationToken);
                        global::Thrift.Protocol.Entities.TField field;
                        while (true)
                        {
                            field = await iprot.ReadFieldBeginAsync(cancellationToken);
                            if (field.Type == global::Thrift.Protocol.Entities.TType.Stop)
                            {
                                break;
                            }

                            switch (field.ID)
                            {
                                case 1:
                                    if (field.Type == global::Thrift.Protocol.Entities.TType.Struct)
                                    {
                                        // The fresh instance is stored through the property first,
                                        // so Ex's flag is already raised when its body is read.
                                        Ex = new AutomationException();
                                        await Ex.ReadAsync(iprot, cancellationToken);
                                    }
                                    else
                                    {
                                        await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                                    }
                                    break;

                                default:
                                    await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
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
                /// Emits the exception as field ID 1 only when it is flagged and non-null, then
                /// always the Stop marker.
                /// </summary>
                public async global::System.Threading.Tasks.Task WriteAsync(global::Thrift.Protocol.TProtocol oprot, global::System.Threading.CancellationToken cancellationToken)
                {
                    oprot.IncrementRecursionDepth();
                    try
                    {
                        var struc = new global::Thrift.Protocol.Entities.TStruct("WaitForMoveFile_result");
                        await oprot.WriteStructBeginAsync(struc, cancellationToken);
                        var field = new global::Thrift.Protocol.Entities.TField();

                        // Here the flag is tested before the null check, the reverse order of the
                        // args class; with && both must hold either way.
                        if (this.__isset.ex && this.Ex != null)
                        {
                            field.Name = "Ex";
                            field.Type = global::Thrift.Protocol.Entities.TType.Struct;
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
                /// Equal when the ex flags match and, if set, the exceptions are equal under
                /// Object.Equals.
                /// </summary>
                public override bool Equals(object that)
                {
                    var other = that as WaitForMoveFile_result;
                    if (other == null) return false;
                    if (ReferenceEquals(this, other)) return true;
                    return ((__isset.ex == other.__isset.ex) && ((!__isset.ex) || (System.Object.Equals(Ex, other.Ex))));
                }

                /// <summary>
                /// 157 when no usable exception is present; otherwise 157 * 397 plus the
                /// exception's hash, with overflow allowed to wrap.
                /// </summary>
                public override int GetHashCode()
                {
                    int hashcode = 157;
                    unchecked
                    {
                        if (Ex != null && __isset.ex)
                        {
                            hashcode = (hashcode * 397) + Ex.GetHashCode();
                        }
                    }
                    return hashcode;
                }

                /// <summary>
                /// Produces "WaitForMoveFile_result()" when no exception is present, otherwise the
                /// type name wrapping "Ex: " and the exception's own text.
                /// </summary>
                public override string ToString()
                {
                    var tmp10 = new System.Text.StringBuilder("WaitForMoveFile_result(");
                    int tmp11 = 0;
                    if (Ex != null && __isset.ex)
                    {
                        if (0 < tmp11++) { tmp10.Append(", "); }
                        tmp10.Append("Ex: ");
                        Ex.ToString(tmp10);
                    }
                    tmp10.Append(')');
                    return tmp10.ToString();
                }
            }

            /// <summary>
            /// Same layout as WaitForMoveFile_args, but with folder request and validation types:
            /// request at ID 1, validation at ID 2, both optional.
            /// </summary>
            public class WaitForMoveFolder_args : global::Thrift.Protocol.TBase, global::Thrift.Protocol.TUnionBase
            {
                private WaitForMoveFolderRequest _request;
                private WaitForMoveFolderValidation _validation;
                /// <summary>
                /// Flags for the two fields, raised only by the property setters below or by a
                /// caller writing to this public field.
                /// </summary>
                public Isset __isset;
                public struct Isset
                {
                    public bool request;
                    public bool validation;
                }
                /// <summary>
                /// Marks request as present on every assignment, including null.
                /// </summary>
                public WaitForMoveFolderRequest Request
                {
                    get
                    {
                        return _request;
                    }
                    set
                    {
                        __isset.request = true;
                        this._request = value;
                    }
                }
                /// <summary>
                /// Marks validation as present on every assignment, including null.
                /// </summary>
                public WaitForMoveFolderValidation Validation
                {
                    get
                    {
                        return _validation;
                    }
                    set
                    {
                        __isset.validation = true;
                        this._validation = value;
                    }
                }

                public WaitForMoveFolder_args()
                {
                }

                /// <summary>
                /// Field loop identical in shape to the file variant: struct-typed IDs 1 and 2
                /// become fresh child objects, everything else is skipped, and the loop ends on
                /// Stop.
                /// </summary>
                public async global::System.Threading.Tasks.Task ReadAsync(global::Thrift.Protocol.TProtocol iprot, global::System.Threading.CancellationToken cancellationToken)
                {
                    iprot.IncrementRecursionDepth();
                    try
                    {
                        await iprot.ReadStructBeginAsync(cancellationToken);
                        global::Thrift.Protocol.Entities.TField field;
                        while (true)
                        {
                            field = await iprot.ReadFieldBeginAsync(cancellationToken);
                            if (field.Type == global::Thrift.Protocol.Entities.TType.Stop)
                            {
                                break;
                            }

                            switch (field.ID)
                            {
                                case 1:
                                    if (field.Type == global::Thrift.Protocol.Entities.TType.Struct)
                                    {
                                        // Storing through the property raises the flag before the
                                        // child body is read.
                                        Request = new WaitForMoveFolderRequest();
                                        await Request.ReadAsync(iprot, cancellationToken);
                                    }
                                    else
                                    {
                                        await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                                    }
                                    break;
                                case 2:
                                    if (field.Type == global::Thrift.Protocol.Entities.TType.Struct)
                                    {
                                        // A second ID 2 in the stream would replace this object
                                        // with another fresh one.
                                        Validation = new WaitForMoveFolderValidation();
                                        await Validation.ReadAsync(iprot, cancellationToken);
                                    }
                                    else
                                    {
                                        await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                                    }
                                    break;
                                default:
                                    await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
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
                /// Writes request then validation, each only when flagged and non-null, followed by
                /// the Stop marker that ReadAsync waits for.
                /// </summary>
                public async global::System.Threading.Tasks.Task WriteAsync(global::Thrift.Protocol.TProtocol oprot, global::System.Threading.CancellationToken cancellationToken)
                {
                    oprot.IncrementRecursionDepth();
                    try
                    {
                        var struc = new global::Thrift.Protocol.Entities.TStruct("WaitForMoveFolder_args");
                        await oprot.WriteStructBeginAsync(struc, cancellationToken);
                        var field = new global::Thrift.Protocol.Entities.TField();
                        if (Request != null && __isset.request)
                        {
                            field.Name = "request";
                            field.Type = global::Thrift.Protocol.Entities.TType.Struct;
                            field.ID = 1;
                            await oprot.WriteFieldBeginAsync(field, cancellationToken);
                            await Request.WriteAsync(oprot, cancellationToken);
                            await oprot.WriteFieldEndAsync(cancellationToken);
                        }

                        if (Validation != null && __isset.validation)
                        {
                            field.Name = "validation";
                            field.Type = global::Thrift.Protocol.Entities.TType.Struct;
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
                /// Compares field by field on flag first and value second, so presence differences
                /// alone make two instances unequal.
                /// </summary>
                public override bool Equals(object that)
                {
                    var other = that as WaitForMoveFolder_args;
                    if (other == null) return false;
                    if (ReferenceEquals(this, other)) return true;
                    return ((__isset.request == other.__isset.request) && ((!__isset.request) || (System.Object.Equals(Request, other.Request))))
                        && ((__isset.validation == other.__isset.validation) && ((!__isset.validation) || (System.Object.Equals(Validation, other.Validation))));
                }

                /// <summary>
                /// Combines the present fields in fixed order; swapping the two child hashes
                /// generally yields a different result, since the first is multiplied by 397 once
                /// more than the second.
                /// </summary>
                public override int GetHashCode()
                {
                    int hashcode = 157;
                    unchecked
                    {
                        if (Request != null && __isset.request)
                        {
                            hashcode = (hashcode * 397) + Request.GetHashCode();
                        }
                        if (Validation != null && __isset.validation)
                        {
                            hashcode = (hashcode * 397) + Validation.GetHashCode();
                        }
                    }
                    return hashcode;
                }

                /// <summary>
                /// Separator counter works as in the file variant: a comma appears only before the
                /// second printed field.
                /// </summary>
                public override string ToString()
                {
                    var tmp12 = new System.Text.StringBuilder("WaitForMoveFolder_args(");
                    int tmp13 = 0;
                    if (Request != null && __isset.request)
                    {
                        if (0 < tmp13++) { tmp12.Append(", "); }
                        tmp12.Append("Request: ");
                        Request.ToString(tmp12);
                    }
                    if (Validation != null && __isset.validation)
                    {
                        if (0 < tmp13++) { tmp12.Append(", "); }
                        tmp12.Append("Validation: ");
                        Validation.ToString(tmp12);
                    }
                    tmp12.Append(')');
                    return tmp12.ToString();
                }
            }

            /// <summary>
            /// Folder counterpart of WaitForMoveFile_result: one optional AutomationException at
            /// field ID 1.
            /// </summary>
            public class WaitForMoveFolder_result : global::Thrift.Protocol.TBase, global::Thrift.Protocol.TUnionBase
            {
                private AutomationException _ex;
                public Isset __isset;
                public struct Isset
                {
                    public bool ex;
                }
                /// <summary>
                /// Setter raises the flag unconditionally, which is what lets Equals distinguish
                /// "set to null" from "never set".
                /// </summary>
                public AutomationException Ex
                {
                    get
                    {
                        return _ex;
                    }
                    set
                    {
                        __isset.ex = true;
                        this._ex = value;
                    }
                }

                public WaitForMoveFolder_result()
                {
                }

                /// <summary>
                /// Reads an exception from ID 1 when it arrives as a struct; any other ID or type
                /// is consumed by SkipAsync and discarded.
                /// </summary>
                public async global::System.Threading.Tasks.Task ReadAsync(global::Thrift.Protocol.TProtocol iprot, global::System.Threading.CancellationToken cancellationToken)
                {
                    iprot.IncrementRecursionDepth();
                    try
                    {
                        await iprot.ReadStructBeginAsync(cancellationToken);
                        global::Thrift.Protocol.Entities.TField field;
                        while (true)
                        {
                            field = await iprot.ReadFieldBeginAsync(cancellationToken);
                            if (field.Type == global::Thrift.Protocol.Entities.TType.Stop)
                            {
                                break;
                            }

                            switch (field.ID)
                            {
                                case 1:
                                    if (field.Type == global::Thrift.Protocol.Entities.TType.Struct)
                                    {
                                        Ex = new AutomationException();
                                        await Ex.ReadAsync(iprot, cancellationToken);
                                    }
                                    else
                                    {
                                        await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                                    }
                                    break;

                                default:
                                    await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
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
                /// Writes the exception only when flagged and non-null, so a result whose exception
                /// was set to null serializes the same as one where it was never set.
                /// </summary>
                public async global::System.Threading.Tasks.Task WriteAsync(global::Thrift.Protocol.TProtocol oprot, global::System.Threading.CancellationToken cancellationToken)
                {
                    oprot.IncrementRecursionDepth();
                    try
                    {
                        var struc = new global::Thrift.Protocol.Entities.TStruct("WaitForMoveFolder_result");
                        await oprot.WriteStructBeginAsync(struc, cancellationToken);
                        var field = new global::Thrift.Protocol.Entities.TField();

                        if (this.__isset.ex && this.Ex != null)
                        {
                            field.Name = "Ex";
                            field.Type = global::Thrift.Protocol.Entities.TType.Struct;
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
                /// Reference check comes after the type check; two distinct instances both lacking
                /// an exception compare equal.
                /// </summary>
                public override bool Equals(object that)
                {
                    var other = that as WaitForMoveFolder_result;
                    if (other == null) return false;
                    if (ReferenceEquals(this, other)) return true;
                    return ((__isset.ex == other.__isset.ex) && ((!__isset.ex) || (System.Object.Equals(Ex, other.Ex))));
                }

                /// <summary>
                /// Returns exactly 157 for any instance without a usable exception, so all such
                /// instances share one hash.
                /// </summary>
                public override int GetHashCode()
                {
                    int hashcode = 157;
                    unchecked
                    {
                        if (Ex != null && __isset.ex)
                        {
                            hashcode = (hashcode * 397) + Ex.GetHashCode();
                        }
                    }
                    return hashcode;
                }

                /// <summary>
                /// Printed form lists Ex only when flagged and non-null.
                /// </summary>
                public override string ToString()
                {
                    var tmp14 = new System.Text.StringBuilder("WaitForMoveFolder_result(");
                    int tmp15 = 0;
                    if (Ex != null && __isset.ex)
                    {
                        if (0 < tmp15++) { tmp14.Append(", "); }
                        tmp14.Append("Ex: ");
                        Ex.ToString(tmp14);
                    }
                    tmp14.Append(')');
                    return tmp14.ToString();
                }
            }

            /// <summary>
            /// Argument struct with no fields: it reads and writes nothing but the struct framing
            /// and the Stop marker.
            /// </summary>
            public class GetFeatureFlags_args : global::Thrift.Protocol.TBase, global::Thrift.Protocol.TUnionBase
            {
                public GetFeatureFlags_args()
                {
                }

                /// <summary>
                /// Still runs the full field loop so that any fields a peer sends are consumed
                /// rather than left in the stream.
                /// </summary>
                public async global::System.Threading.Tasks.Task ReadAsync(global::Thrift.Protocol.TProtocol iprot, global::System.Threading.CancellationToken cancellationToken)
                {
                    iprot.IncrementRecursionDepth();
                    try
                    {
                        await iprot.ReadStructBeginAsync(cancellationToken);
                        global::Thrift.Protocol.Entities.TField field;
                        while (true)
                        {
                            field = await iprot.ReadFieldBeginAsync(cancellationToken);
                            if (field.Type == global::Thrift.Protocol.Entities.TType.Stop)
                            {
                                break;
                            }

                            switch (field.ID)
                            {
                                // The switch has only a default, so every incoming field is
                                // skipped whatever its ID or type.
                                default:
                                    await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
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
                /// Writes an empty struct: header, Stop marker, end.
                /// </summary>
                public async global::System.Threading.Tasks.Task WriteAsync(global::Thrift.Protocol.TProtocol oprot, global::System.Threading.CancellationToken cancellationToken)
                {
                    oprot.IncrementRecursionDepth();
                    try
                    {
                        var struc = new global::Thrift.Protocol.Entities.TStruct("GetFeatureFlags_args");
                        await oprot.WriteStructBeginAsync(struc, cancellationToken);
                        await oprot.WriteFieldStopAsync(cancellationToken);
                        await oprot.WriteStructEndAsync(cancellationToken);
                    }
                    finally
                    {
                        oprot.DecrementRecursionDepth();
                    }
                }

                /// <summary>
                /// Any two instances are equal, since there are no fields to compare; only null or
                /// another type returns false.
                /// </summary>
                public override bool Equals(object that)
                {
                    var other = that as GetFeatureFlags_args;
                    if (other == null) return false;
                    return true;
                }

                /// <summary>
                /// Constant 157 matches the Equals above, which treats every instance as equal to
                /// every other.
                /// </summary>
                public override int GetHashCode()
                {
                    int hashcode = 157;
                    return hashcode;
                }

                /// <summary>
                /// Always returns "GetFeatureFlags_args()".
                /// </summary>
                public override string ToString()
                {
                    var tmp18 = new System.Text.StringBuilder("GetFeatureFlags_args(");
                    tmp18.Append(')');
                    return tmp18.ToString();
                }
            }

            /// <summary>
            /// Result struct with two optional fields: a FeatureFlags value at field ID 0 and an
            /// AutomationException at ID 1.
            /// </summary>
            public class GetFeatureFlags_result : global::Thrift.Protocol.TBase, global::Thrift.Protocol.TUnionBase
            {
                /// <summary>
                /// Backing field for the ID 0 value; its presence flag is __isset.success.
                /// </summary>
                private FeatureFlags _success;
                private AutomationException _ex;
                public Isset __isset;
                /// <summary>
                /// Separate flags for each field; nothing here prevents both from being raised at
                /// once.
                /// </summary>
                public struct Isset
                {
                    public bool success;
                    public bool ex;
                }
                /// <summary>
                /// Assigning Success, even to null, raises its flag, and that flag decides which
                /// field WriteAsync emits.
                /// </summary>
                public FeatureFlags Success
                {
                    get
                    {
                        return _success;
                    }
                    set
                    {
                        __isset.success = true;
                        this._success = value;
                    }
                }
                /// <summary>
                /// Assigning Ex raises its flag independently of Success.
                /// </summary>
                public AutomationException Ex
                {
                    get
                    {
                        return _ex;
                    }
                    set
                    {
                        __isset.ex = true;
                        this._ex = value;
                    }
                }

                public GetFeatureFlags_result()
                {
                }

                /// <summary>
                /// Either field may be read, and both can end up set if the stream carries both
                /// IDs; the reader does not enforce that only one arrives.
                /// </summary>
                public async global::System.Threading.Tasks.Task ReadAsync(global::Thrift.Protocol.TProtocol iprot, global::System.Threading.CancellationToken cancellationToken)
                {
                    iprot.IncrementRecursionDepth();
                    try
                    {
                        await iprot.ReadStructBeginAsync(cancellationToken);
                        global::Thrift.Protocol.Entities.TField field;
                        while (true)
                        {
                            field = await iprot.ReadFieldBeginAsync(cancellationToken);
                            if (field.Type == global::Thrift.Protocol.Entities.TType.Stop)
                            {
                                break;
                            }

                            switch (field.ID)
                            {
                                // ID 0 holds the FeatureFlags value, which is read into a new
                                // FeatureFlags only when it arrives as a struct.
                                case 0:
                                    if (field.Type == global::Thrift.Protocol.Entities.TType.Struct)
                                    {
                                        Success = new FeatureFlags();
                                        await Success.ReadAsync(iprot, cancellationToken);
                                    }
                                    else
                                    {
                                        await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                                    }
                                    break;
                                // ID 1 holds the exception, read the same way as in the other
                                // result types.
                                case 1:
                                    if (field.Type == global::Thrift.Protocol.Entities.TType.Struct)
                                    {
                                        Ex = new AutomationException();
                                        await Ex.ReadAsync(iprot, cancellationToken);
                                    }
                                    else
                                    {
                                        await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                                    }
                                    break;
                                default:
                                    await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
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
                /// Writes at most one of the two fields, giving Success priority over Ex.
                /// </summary>
                public async global::System.Threading.Tasks.Task WriteAsync(global::Thrift.Protocol.TProtocol oprot, global::System.Threading.CancellationToken cancellationToken)
                {
                    oprot.IncrementRecursionDepth();
                    try
                    {
                        var struc = new global::Thrift.Protocol.Entities.TStruct("GetFeatureFlags_result");
                        await oprot.WriteStructBeginAsync(struc, cancellationToken);
                        var field = new global::Thrift.Protocol.Entities.TField();

                        // Once the success flag is raised, Ex is never written, even when it is
                        // also flagged. Example: Success flagged but null and Ex flagged with a
                        // value writes neither field, so the reader sees an empty result.
                        if (this.__isset.success)
                        {
                            // A null Success is left out even though its flag chose this branch.
                            if (this.Success != null)
                            {
                                field.Name = "Success";
                                field.Type = global::Thrift.Protocol.Entities.TType.Struct;
                                // ID 0 here pairs with case 0 in ReadAsync.
                                field.ID = 0;
                                await oprot.WriteFieldBeginAsync(field, cancellationToken);
                                await Success.WriteAsync(oprot, cancellationToken);
                                await oprot.WriteFieldEndAsync(cancellationToken);
                            }
                        }
                        else if (this.__isset.ex && this.Ex != null)
                        {
                            // Reached only when the success flag is clear and an exception is
                            // present.
                            field.Name = "Ex";
                            field.Type = global::Thrift.Protocol.Entities.TType.Struct;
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
                /// Compares both fields by flag and value, so an instance holding both a Success
                /// and an Ex equals only another instance holding both, although WriteAsync would
                /// serialize just the Success of either.
                /// </summary>
                public override bool Equals(object that)
                {
                    var other = that as GetFeatureFlags_result;
                    if (other == null) return false;
                    if (ReferenceEquals(this, other)) return true;
                    return ((__isset.success == other.__isset.success) && ((!__isset.success) || (System.Object.Equals(Success, other.Success))))
                        && ((__isset.ex == other.__isset.ex) && ((!__isset.ex) || (System.Object.Equals(Ex, other.Ex))));
                }

                /// <summary>
                /// Success is folded in before Ex. Example: Success hash 3 alone gives 157 * 397 +
                /// 3 = 62332; adding Ex hash 5 gives 62332 * 397 + 5 = 24745809.
                /// </summary>
                public override int GetHashCode()
                {
                    int hashcode = 157;
                    unchecked
                    {
                        if (Success != null && __isset.success)
                        {
                            hashcode = (hashcode * 397) + Success.GetHashCode();
                        }
                        if (Ex != null && __isset.ex)
                        {
                            hashcode = (hashcode * 397) + Ex.GetHashCode();
                        }
                    }
                    return hashcode;
                }

                /// <summary>
                /// Lists Success, then Ex, separated by a comma only when both are flagged and
                /// non-null.
                /// </summary>
                public override string ToString()
                {
                    var tmp19 = new System.Text.StringBuilder("GetFeatureFlags_result(");
                    int tmp20 = 0;
                    if (Success != null && __isset.success)
                    {
                        if (0 < tmp20++) { tmp19.Append(", "); }
                        tmp19.Append("Success: ");
                        Success.ToString(tmp19);
                    }
                    if (Ex != null && __isset.ex)
                    {
                        if (0 < tmp20++) { tmp19.Append(", "); }
                        tmp19.Append("Ex: ");
                        Ex.ToString(tmp19);
                    }
                    tmp19.Append(')');
                    return tmp19.ToString();
                }
            }

            public partial class SetFolderMonitorEnablement_args : global::Thrift.Protocol.TBase, global::Thrift.Protocol.TUnionBase
            {
                /// <summary>
                /// Backing field for the single argument at field ID 1; the Request setter keeps
                /// __isset.request in step with it.
                /// </summary>
                private SetFolderMonitorEnablementRequest _request;
                /// <summary>
                /// Public flag holder; clearing request here removes the field from writing,
                /// equality and hashing without changing the stored value.
                /// </summary>
                public Isset __isset;
                public struct Isset
                {
                    public bool request;
                }

                /// <summary>
                /// Any assignment, null included, marks the request as present.
                /// </summary>
                public SetFolderMonitorEnablementRequest Request
                {
                    get
                    {
                        return _request;
                    }
                    set
                    {
                        __isset.request = true;
                        this._request = value;
                    }
                }

                /// <summary>
                /// Starts with the request null and unflagged, so a new instance writes only the
                /// struct framing and Stop marker.
                /// </summary>
                public SetFolderMonitorEnablement_args()
                {
                }

                /// <summary>
                /// Fills Request from ID 1 when it arrives as a struct; all other fields are
                /// skipped, and the loop ends on Stop.
                /// </summary>
                public async global::System.Threading.Tasks.Task ReadAsync(global::Thrift.Protocol.TProtocol iprot, global::System.Threading.CancellationToken cancellationToken)
                {
                    iprot.IncrementRecursionDepth();
                    try
                    {
                        await iprot.ReadStructBeginAsync(cancellationToken);
                        global::Thrift.Protocol.Entities.TField field;
                        while (true)
                        {
                            field = await iprot.ReadFieldBeginAsync(cancellationToken);
                            if (field.Type == global::Thrift.Protocol.Entities.TType.Stop)
                            {
                                break;
                            }

                            switch (field.ID)
                            {
                                case 1:
                                    if (field.Type == global::Thrift.Protocol.Entities.TType.Struct)
                                    {
                                        // A fresh request object is created for each ID 1 field
                                        // and stored before its body is read.
                                        Request = new SetFolderMonitorEnablementRequest();
                                        await Request.ReadAsync(iprot, cancellationToken);
                                    }
                                    else
                                    {
                                        await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                                    }
                                    break;
                                default:
                                    await global::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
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
                /// Emits the request as field ID 1 only when it is flagged and non-null, then the
                /// Stop marker.
                /// </summary>
                public async global::System.Threading.Tasks.Task WriteAsync(global::Thrift.Protocol.TProtocol oprot, global::System.Threading.CancellationToken cancellationToken)
                {
                    oprot.IncrementRecursionDepth();
                    try
                    {
                        var struc = new global::Thrift.Protocol.Entities.TStruct("SetFolderMonitorEnablement_args");
                        await oprot.WriteStructBeginAsync(struc, cancellationToken);
                        var field = new global::Thrift.Protocol.Entities.TField();
                        if (Request != null && __isset.request)
                        {
                            field.Name = "request";
                            field.Type = global::Thrift.Protocol.Entities.TType.Struct;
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
                /// Equal when the request flags match and, if set, the requests are equal under
                /// Object.Equals.
                /// </summary>
                public override bool Equals(object that)
                {
                    var other = that as SetFolderMonitorEnablement_args;
                    if (other == null) return false;
                    if (ReferenceEquals(this, other)) return true;
                    return ((__isset.request == other.__isset.request) && ((!__isset.request) || (System.Object.Equals(Request, other.Request))));
                }

                /// <summary>
                /// 157 when the request is absent or null; otherwise 157 * 397 plus the request's
                /// hash, e.g. 62329 + 7 = 62336 for a request hash of 7.
                /// </summary>
                public override int GetHashCode()
                {
                    int hashcode = 157;
                    unchecked
                    {
                        if (Request != null && __isset.request)
                        {
                            hashcode = (hashcode * 397) + Request.GetHashCode();
                        }
                    }
                    return hashcode;
                }
            }
        }
    }
}
