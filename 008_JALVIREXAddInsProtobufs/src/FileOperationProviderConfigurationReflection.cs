#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace JALVIREX.AddIns.Protobufs {

  #region Reflection Description
  /// <summary>Holder for reflection information generated from Protos/Services/FileOperationProviderConfiguration.proto</summary>
  public static class FileOperationProviderConfigurationReflection {

    #region Descriptor
    /// <summary>File descriptor for Protos/Services/FileOperationProviderConfiguration.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The first read of this getter runs the static constructor, so any returned value is the
      // completed descriptor; if construction threw, every later read throws a
      // TypeInitializationException instead.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only inside the static constructor and never changed afterwards, so all callers
    /// share one instance and no locking is needed, since the runtime finishes static construction
    /// before other threads can use the class.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs exactly once per application domain, before the first access to any static member of
    /// this class.
    /// </summary>
    static FileOperationProviderConfigurationReflection() {
      // The pieces are concatenated into one base64 string before decoding, so how the text is
      // split has no effect on the resulting bytes; an edit that breaks base64 validity makes
      // FromBase64String throw FormatException.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CjhQcm90b3MvU2VydmljZXMvRmlsZU9wZXJhdGlvblByb3ZpZGVyQ29uZmln",
            "dXJhdGlvbi5wcm90bxIURk9TLkFkZElucy5Qcm90b2J1ZnMaHFByb3Rvcy9D",
            "dXJyZW5jeS9Db21tb24ucHJvdG8aJlByb3Rvcy9DdXJyZW5jeS9FbmFibGVk",
            "U3RhdHVzQ2ZnLnByb3RvGh1Qcm90b3MvQ3VycmVuY3kvQm9vbENmZy5wcm90",
            "bxogUHJvdG9zL0N1cnJlbmN5L0ludGVnZXJDZmcucHJvdG8aJlByb3Rvcy9D",
            "dXJyZW5jeS9Qcm92aWRlclByb3BlcnR5LnByb3RvGiZQcm90b3MvQ3VycmVu",
            "Y3kvUHJvY2Vzc2VzVHlwZUNmZy5wcm90bxobUHJvdG9zL0N1cnJlbmN5L0J5",
            "dGVzLnByb3RvMrALCiJGaWxlT3BlcmF0aW9uUHJvdmlkZXJDb25maWd1cmF0",
            "aW9uEkUKCFVuaXF1ZUlkEhsuRk9TLkFkZElucy5Qcm90b2J1ZnMuRW1wdHka",
            "HC5GT1MuQWRkSW5zLlByb3RvYnVmcy5TdHJpbmcSSAoLRGlzcGxheU5hbWUS",
            "Gy5GT1MuQWRkSW5zLlByb3RvYnVmcy5FbXB0eRocLkZPUy5BZGRJbnMuUHJv",
            "dG9idWZzLlN0cmluZxJACgRJY29uEhsuRk9TLkFkZElucy5Qcm90b2J1ZnMu",
            "RW1wdHkaGy5GT1MuQWRkSW5zLlByb3RvYnVmcy5CeXRlcxJOCgdFbmFibGVk",
            "EhsuRk9TLkFkZElucy5Qcm90b2J1ZnMuRW1wdHkaJi5GT1MuQWRkSW5zLlBy",
            "b3RvYnVmcy5FbmFibGVkU3RhdHVzQ2ZnEkoKCUluc3RhbmNlcxIbLkZPUy5B",
            "ZGRJbnMuUHJvdG9idWZzLkVtcHR5GiAuRk9TLkFkZElucy5Qcm90b2J1ZnMu",
            "SW50ZWdlckNmZxJKCgxMb2FkT25EZW1hbmQSGy5GT1MuQWRkSW5zLlByb3Rv",
            "YnVmcy5FbXB0eRodLkZPUy5BZGRJbnMuUHJvdG9idWZzLkJvb2xDZmcSXwoe",
            "VW5sb2FkQWZ0ZXJNaW51dGVzT2ZJbmFjdGl2aXR5EhsuRk9TLkFkZElucy5Q",
            "cm90b2J1ZnMuRW1wdHkaIC5GT1MuQWRkSW5zLlByb3RvYnVmcy5JbnRlZ2Vy",
            "Q2ZnEksKDVNob3dBYm91dEluZm8SGy5GT1MuQWRkSW5zLlByb3RvYnVmcy5F",
            "bXB0eRodLkZPUy5BZGRJbnMuUHJvdG9idWZzLkJvb2xDZmcSRAoHVmVyc2lv",
            "bhIbLkZPUy5BZGRJbnMuUHJvdG9idWZzLkVtcHR5GhwuRk9TLkFkZElucy5Q",
            "cm90b2J1ZnMuU3RyaW5nEkUKCUJyYW5kTG9nbxIbLkZPUy5BZGRJbnMuUHJv",
            "dG9idWZzLkVtcHR5GhsuRk9TLkFkZElucy5Qcm90b2J1ZnMuQnl0ZXMSSAoL",
            "UmVsZWFzZUluZm8SGy5GT1MuQWRkSW5zLlByb3RvYnVmcy5FbXB0eRocLkZP",
            "Uy5BZGRJbnMuUHJvdG9idWZzLlN0cmluZxJGCglDb3B5cmlnaHQSGy5GT1Mu",
            "QWRkSW5zLlByb3RvYnVmcy5FbXB0eRocLkZPUy5BZGRJbnMuUHJvdG9idWZz",
            "LlN0cmluZxJOChFMaWNlbnNlSW5mb1NvdXJjZRIbLkZPUy5BZGRJbnMuUHJv",
            "dG9idWZzLkVtcHR5GhwuRk9TLkFkZElucy5Qcm90b2J1ZnMuU3RyaW5nEkQK",
            "B0NyZWRpdHMSGy5GT1MuQWRkSW5zLlByb3RvYnVmcy5FbXB0eRocLkZPUy5B",
            "ZGRJbnMuUHJvdG9idWZzLlN0cmluZxJTCgpQcm9wZXJ0aWVzEhsuRk9TLkFk",
            "ZElucy5Qcm90b2J1ZnMuRW1wdHkaJi5GT1MuQWRkSW5zLlByb3RvYnVmcy5Q",
            "cm92aWRlclByb3BlcnR5MAESUAoJUHJvY2Vzc2VzEhsuRk9TLkFkZElucy5Q",
            "cm90b2J1ZnMuRW1wdHkaJi5GT1MuQWRkSW5zLlByb3RvYnVmcy5Qcm9jZXNz",
            "ZXNUeXBlQ2ZnEmIKJ0ZpbGVSZWZlcmVuY2VTZXJ2aWNlQ29uZmlndXJhdGlv",
            "bklzTnVsbBIbLkZPUy5BZGRJbnMuUHJvdG9idWZzLkVtcHR5GhouRk9TLkFk",
            "ZElucy5Qcm90b2J1ZnMuQm9vbBJhCiZGaWxlUHJvcGVydHlTZXJ2aWNlQ29u",
            "ZmlndXJhdGlvbklzTnVsbBIbLkZPUy5BZGRJbnMuUHJvdG9idWZzLkVtcHR5",
            "GhouRk9TLkFkZElucy5Qcm90b2J1ZnMuQm9vbGIGcHJvdG8z"));
      // FromGeneratedCode parses the bytes and resolves their imports against this array, which
      // must list the dependencies in the same order as the imports recorded in the data, or it
      // throws. The empty GeneratedClrTypeInfo ties no CLR message, enum or extension types to
      // this file, so the descriptor carries only definitions from the bytes.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::JALVIREX.AddIns.Protobufs.CommonReflection.Descriptor, global::JALVIREX.AddIns.Protobufs.EnabledStatusCfgReflection.Descriptor, global::JALVIREX.AddIns.Protobufs.BoolCfgReflection.Descriptor, global::JALVIREX.AddIns.Protobufs.IntegerCfgReflection.Descriptor, global::JALVIREX.AddIns.Protobufs.ProviderPropertyReflection.Descriptor, global::JALVIREX.AddIns.Protobufs.ProcessesTypeCfgReflection.Descriptor, global::JALVIREX.AddIns.Protobufs.BytesReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, null));
    }
    #endregion

  }
  #endregion

}

#endregion Designer generated code
