/*
 * Builds the protobuf file descriptor for the ProviderProcess service once, in the static
 * constructor. It builds it from an embedded serialized descriptor that depends on
 * CommonReflection's descriptor. ProviderProcess.Descriptor reads its first service from here.
 */
#pragma warning disable 0414, 1591
#region Designer generated code

using grpc = global::Grpc.Core;
using pbr = global::Google.Protobuf.Reflection;

namespace JALVIREX.AddIns.Protobufs {
  /// <summary>Holder for reflection information generated from Protos/Services/ProviderProcess.proto</summary>
  public static class ProviderProcessReflection {
    #region Descriptor
    /// <summary>File descriptor for Protos/Services/ProviderProcess.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor below, which the runtime runs before Descriptor is
    /// first read, so the getter returns the built descriptor.
    /// </summary>
    private static pbr::FileDescriptor descriptor;
    #endregion

    #region Constructor
    static ProviderProcessReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiVQcm90b3MvU2VydmljZXMvUHJvdmlkZXJQcm9jZXNzLnByb3RvEhRGT1Mu",
            "QWRkSW5zLlByb3RvYnVmcxocUHJvdG9zL0N1cnJlbmN5L0NvbW1vbi5wcm90",
            "bzJXCg9Qcm92aWRlclByb2Nlc3MSRAoIU2h1dERvd24SGy5GT1MuQWRkSW5z",
            "LlByb3RvYnVmcy5FbXB0eRobLkZPUy5BZGRJbnMuUHJvdG9idWZzLkVtcHR5",
            "YgZwcm90bzM="));
      // The null type info means no generated message or enum classes are registered from this
      // file.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::JALVIREX.AddIns.Protobufs.CommonReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, null));
    }
    #endregion

  }
}

#endregion Designer generated code
