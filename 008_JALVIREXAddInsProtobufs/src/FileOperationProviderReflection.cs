/*
 * Supplies the protobuf reflection descriptor for a second proto file in the same way: a static
 * constructor decodes embedded base64 data, links it against the initialization-context and common
 * descriptors, and the Descriptor property returns the result.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace JALVIREX.AddIns.Protobufs {

  #region Reflection Description
  /// <summary>Holder for reflection information generated from Protos/Services/FileOperationProvider.proto</summary>
  public static class FileOperationProviderReflection {

    #region Descriptor
    /// <summary>File descriptor for Protos/Services/FileOperationProvider.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once, on first access to Descriptor, and reads the two dependency Descriptor
    /// properties, which initializes those classes before this one finishes.
    /// </summary>
    static FileOperationProviderReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CitQcm90b3MvU2VydmljZXMvRmlsZU9wZXJhdGlvblByb3ZpZGVyLnByb3Rv",
            "EhRGT1MuQWRkSW5zLlByb3RvYnVmcxorUHJvdG9zL0N1cnJlbmN5L0luaXRp",
            "YWxpemF0aW9uQ29udGV4dC5wcm90bxocUHJvdG9zL0N1cnJlbmN5L0NvbW1v",
            "bi5wcm90bzJvChVGaWxlT3BlcmF0aW9uUHJvdmlkZXISVgoKSW5pdGlhbGl6",
            "ZRIrLkZPUy5BZGRJbnMuUHJvdG9idWZzLkluaXRpYWxpemF0aW9uQ29udGV4",
            "dBobLkZPUy5BZGRJbnMuUHJvdG9idWZzLkVtcHR5YgZwcm90bzM="));
      // The dependency order here must follow the imports recorded in the serialized data, and the
      // empty type info means no generated CLR classes are tied to this file's definitions.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::JALVIREX.AddIns.Protobufs.InitializationContextReflection.Descriptor, global::JALVIREX.AddIns.Protobufs.CommonReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, null));
    }
    #endregion

  }
  #endregion

}

#endregion Designer generated code
