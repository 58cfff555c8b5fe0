/*
 * Builds the protobuf file descriptor for the BlockPropertyCfg message and exposes it through
 * Descriptor. The static constructor decodes an embedded serialized descriptor. It then registers
 * that descriptor with the generated CLR type, its parser and the C# property names of its two
 * fields. Because this runs in the static constructor, the descriptor is ready before the first
 * read of Descriptor.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace JALVIREX.AddIns.Protobufs {
  
  /// <summary>Holder for reflection information generated from ProtoBuffs/BlockPropertyCfg.proto</summary>
  public static partial class BlockPropertyCfgReflection {

    #region Descriptor
    /// <summary>File descriptor for ProtoBuffs/BlockPropertyCfg.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned once by the static constructor and only read afterwards, through Descriptor.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static BlockPropertyCfgReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiZQcm90b3MvQ3VycmVuY3kvQmxvY2tQcm9wZXJ0eUNmZy5wcm90bxIURk9T",
            "LkFkZElucy5Qcm90b2J1ZnMiSwoQQmxvY2tQcm9wZXJ0eUNmZxIdChVTdXBw",
            "b3J0c0Jsb2NrUHJvcGVydHkYASABKAgSGAoQQmxvY2tGaWx0ZXJOYW1lcxgC",
            "IAMoCWIGcHJvdG8z"));
      // The dependency array is empty, so this descriptor is built without reference to any other
      // file descriptor. The property-name array maps the message fields to SupportsBlockProperty
      // and BlockFilterNames, in field order.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::JALVIREX.AddIns.Protobufs.BlockPropertyCfg), global::JALVIREX.AddIns.Protobufs.BlockPropertyCfg.Parser, new[]{ "SupportsBlockProperty", "BlockFilterNames" }, null, null, null)
          }));
    }
    #endregion
    
  }
}

#endregion Designer generated code
