#pragma warning disable 1591, 0612, 3021

#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace Melvitia.API.Internal.Proxies.FileService
{

    /// <summary>Holder for reflection information generated from Protos/InternalApiFileService.proto</summary>
    public static class InternalApiFileServiceReflection {

        #region Descriptor
        /// <summary>
        /// Assigned exactly once, at the end of the static constructor, and never changed
        /// afterwards.
        /// </summary>
        private static pbr::FileDescriptor descriptor;

        /// <summary>
        /// The first access runs the static constructor, so callers always see the fully built
        /// descriptor. If that constructor throws, every access to this class fails with a
        /// TypeInitializationException.
        /// </summary>
        public static pbr::FileDescriptor Descriptor {
            get { return descriptor; }
        }

        /// <summary>
        /// The runtime runs this constructor once per application domain and makes other threads
        /// wait for it to finish. Reading TimestampReflection.Descriptor below first runs that
        /// class's own initializer, so the imported descriptor is always ready before this one is
        /// linked to it.
        /// </summary>
        static InternalApiFileServiceReflection() {
            // The descriptor bytes are kept as base64 text split into chunks, joined by
            // string.Concat and decoded by Convert.FromBase64String. If the text is malformed, a
            // FormatException is thrown here and reaches callers wrapped in a
            // TypeInitializationException.
            byte[] descriptorData = global::System.Convert.FromBase64String(
                string.Concat(
                    "CiNQcm90b3MvSW50ZXJuYWxBcGlGaWxlU2VydmljZS5wcm90bxILaW50ZXJu",
                    "YWxhcGkaH2dvb2dsZS9wcm90b2J1Zi90aW1lc3RhbXAucHJvdG8iSwoTU2V0",
                    "UGluU3RhdHVzUmVxdWVzdBImCgZTdGF0dXMYASABKA4yFi5pbnRlcm5hbGFw",
                    "aS5QaW5TdGF0dXMSDAoEUGF0aBgCIAEoCSJ8ChRTZXRQaW5TdGF0dXNSZXNw",
                    "b25zZRIPCgdTdWNjZXNzGAEgASgIEg8KB01lc3NhZ2UYAiABKAkSGgoSUHJv",
                    "Y2Vzc2VkRmlsZUNvdW50GAMgASgFEiYKBlN0YXR1cxgEIAEoDjIWLmludGVy",
                    "bmFsYXBpLlBpblN0YXR1cyImChJHZXRGaWxlSW5mb1JlcXVlc3QSEAoIRmls",
                    "ZVBhdGgYASABKAkilAIKE0dldEZpbGVJbmZvUmVzcG9uc2USJwoGU3RhdHVz",
                    "GAEgASgOMhcuaW50ZXJuYWxhcGkuRmlsZVN0YXR1cxI9ChNPcGVyYXRpbmdT",
                    "eXN0ZW1JbmZvGAIgASgLMiAuaW50ZXJuYWxhcGkuT3BlcmF0aW5nU3lzdGVt",
                    "SW5mbxIrCgpTeW5jU3RhdHVzGAMgASgLMhcuaW50ZXJuYWxhcGkuU3luY1N0",
                    "YXR1cxIpCglKb2JTdGF0dXMYBCABKAsyFi5pbnRlcm5hbGFwaS5Kb2JTdGF0",
                    "dXMSJwoITG9ja0luZm8YBSABKAsyFS5pbnRlcm5hbGFwaS5Mb2NrSW5mbxIU",
                    "CgxFcnJvck1lc3NhZ2UYBiABKAkiJQoQTG9ja0ZpbGVzUmVxdWVzdBIRCglG",
                    "aWxlUGF0aHMYASADKAkiQQoRTG9ja0ZpbGVzUmVzcG9uc2USLAoHUmVzdWx0",
                    "cxgBIAMoCzIbLmludGVybmFsYXBpLkxvY2tGaWxlUmVzdWx0IicKElVubG9j",
                    "a0ZpbGVzUmVxdWVzdBIRCglGaWxlUGF0aHMYASADKAkiQwoTVW5sb2NrRmls",
                    "ZXNSZXNwb25zZRIsCgdSZXN1bHRzGAEgAygLMhsuaW50ZXJuYWxhcGkuTG9j",
                    "a0ZpbGVSZXN1bHQiRAoXR2V0RGlyZWN0b3J5SW5mb1JlcXVlc3QSFgoOUm9v",
                    "dEZvbGRlclBhdGgYASABKAkSEQoJUmVjdXJzaXZlGAIgASgIIkgKGEdldERp",
                    "cmVjdG9yeUluZm9SZXNwb25zZRIsCgdSZXN1bHRzGAEgAygLMhsuaW50ZXJu",
                    "YWxhcGkuRmlsZUluZm9SZXN1bHQiUgoORmlsZUluZm9SZXN1bHQSEAoIRmls",
                    "ZVBhdGgYASABKAkSLgoESW5mbxgCIAEoCzIgLmludGVybmFsYXBpLkdldEZp",
                    "bGVJbmZvUmVzcG9uc2UiNQoTT3BlcmF0aW5nU3lzdGVtSW5mbxIMCgROYW1l",
                    "GAEgASgJEhAKCEZpbGVTaXplGAIgASgDIlEKClN5bmNTdGF0dXMSJQoFU3Rh",
                    "dGUYASABKA4yFi5pbnRlcm5hbGFwaS5TeW5jU3RhdGUSHAoUUmVhc29uc0Zv",
                    "ck5vdFN5bmNpbmcYAiABKAkiPQoJSm9iU3RhdHVzEg4KBlN0YXR1cxgBIAEo",
                    "CRIPCgdKb2JUeXBlGAIgASgJEg8KB01lc3NhZ2UYAyABKAkifAoITG9ja0lu",
                    "Zm8SKwoGU3RhdHVzGAEgASgOMhsuaW50ZXJuYWxhcGkuRmlsZUxvY2tTdGF0",
                    "dXMSEAoITG9ja2VkQnkYAiABKAkSMQoNTG9ja1RpbWVTdGFtcBgDIAEoCzIa",
                    "Lmdvb2dsZS5wcm90b2J1Zi5UaW1lc3RhbXAiSQoOTG9ja0ZpbGVSZXN1bHQS",
                    "EAoIRmlsZVBhdGgYASABKAkSDwoHU3VjY2VzcxgCIAEoCBIUCgxFcnJvck1l",
                    "c3NhZ2UYAyABKAkqOAoJUGluU3RhdHVzEg8KC0ZyZWVVcFNwYWNlEAASGgoW",
                    "QWx3YXlzS2VlcE9uVGhpc0RldmljZRABKmMKCkZpbGVTdGF0dXMSFwoTRklM",
                    "RV9ET0VTX05PVF9FWElTVBAAEiAKHE5PVF9BX0RFU0tUT1BfQ09OTkVDVE9S",
                    "X0ZJTEUQARIaChZERVNLVE9QX0NPTk5FQ1RPUl9GSUxFEAIqaAoJU3luY1N0",
                    "YXRlEhYKElNZTkNfU1RBVEVfVU5LTk9XThAAEgoKBlNZTkNFRBABEhoKFlVO",
                    "U1lOQ0VEX0xPQ0FMX0NIQU5HRVMQAhIOCgpDTE9VRF9PTkxZEAMSCwoHSUdO",
                    "T1JFRBAEKm8KDkZpbGVMb2NrU3RhdHVzEhUKEUxvY2tTdGF0dXNVbmtub3du",
                    "EAASDAoIVW5sb2NrZWQQARIOCgpMb2NrZWRCeU1lEAISFwoTTG9ja2VkQnlB",
                    "bm90aGVyVXNlchADEg8KC1Vuc3VwcG9ydGVkEAQyvgMKFkludGVybmFsQXBp",
                    "RmlsZVNlcnZpY2USUwoMU2V0UGluU3RhdHVzEiAuaW50ZXJuYWxhcGkuU2V0",
                    "UGluU3RhdHVzUmVxdWVzdBohLmludGVybmFsYXBpLlNldFBpblN0YXR1c1Jl",
                    "c3BvbnNlElAKC0dldEZpbGVJbmZvEh8uaW50ZXJuYWxhcGkuR2V0RmlsZUlu",
                    "Zm9SZXF1ZXN0GiAuaW50ZXJuYWxhcGkuR2V0RmlsZUluZm9SZXNwb25zZRJK",
                    "CglMb2NrRmlsZXMSHS5pbnRlcm5hbGFwaS5Mb2NrRmlsZXNSZXF1ZXN0Gh4u",
                    "aW50ZXJuYWxhcGkuTG9ja0ZpbGVzUmVzcG9uc2USUAoLVW5sb2NrRmlsZXMS",
                    "Hy5pbnRlcm5hbGFwaS5VbmxvY2tGaWxlc1JlcXVlc3QaIC5pbnRlcm5hbGFw",
                    "aS5VbmxvY2tGaWxlc1Jlc3BvbnNlEl8KEEdldERpcmVjdG9yeUluZm8SJC5p",
                    "bnRlcm5hbGFwaS5HZXREaXJlY3RvcnlJbmZvUmVxdWVzdBolLmludGVybmFs",
                    "YXBpLkdldERpcmVjdG9yeUluZm9SZXNwb25zZUIpqgImQ29tZXQuQVBJLklu",
                    "dGVybmFsLlByb3hpZXMuRmlsZVNlcnZpY2ViBnByb3RvMw=="));
            // FromGeneratedCode parses the bytes and resolves references to the files listed in
            // the dependency array, which must include every file the descriptor imports. The type
            // info then ties descriptors to CLR types by position: the first array lists the four
            // enums in descriptor order, extensions are null, and the last array lists the sixteen
            // message types in descriptor order. Each entry supplies the type, its Parser and its
            // C# property names in field order. For example, GetFileInfoResponse names six
            // properties, from Status to ErrorMessage, which become six field accessors. The four
            // trailing nulls in each entry mean the message has no oneofs, nested enums,
            // extensions or nested messages. Reordering, adding or renaming an entry without the
            // matching change in the descriptor bytes breaks this binding.
            descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
                new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, },
                new pbr::GeneratedClrTypeInfo(new[] { typeof(PinStatus), typeof(FileStatus), typeof(SyncState), typeof(FileLockStatus), }, null, new pbr::GeneratedClrTypeInfo[] {
                    new pbr::GeneratedClrTypeInfo(typeof(SetPinStatusRequest), SetPinStatusRequest.Parser, new[] { "Status", "Path" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(SetPinStatusResponse), SetPinStatusResponse.Parser, new[] { "Success", "Message", "ProcessedFileCount", "Status" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(GetFileInfoRequest), GetFileInfoRequest.Parser, new[] { "FilePath" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(GetFileInfoResponse), GetFileInfoResponse.Parser, new[] { "Status", "OperatingSystemInfo", "SyncStatus", "JobStatus", "LockInfo", "ErrorMessage" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(LockFilesRequest), LockFilesRequest.Parser, new[] { "FilePaths" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(LockFilesResponse), LockFilesResponse.Parser, new[] { "Results" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(UnlockFilesRequest), UnlockFilesRequest.Parser, new[] { "FilePaths" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(UnlockFilesResponse), UnlockFilesResponse.Parser, new[] { "Results" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(GetDirectoryInfoRequest), GetDirectoryInfoRequest.Parser, new[] { "RootFolderPath", "Recursive" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(GetDirectoryInfoResponse), GetDirectoryInfoResponse.Parser, new[] { "Results" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(FileInfoResult), FileInfoResult.Parser, new[] { "FilePath", "Info" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(OperatingSystemInfo), OperatingSystemInfo.Parser, new[] { "Name", "FileSize" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(SyncStatus), SyncStatus.Parser, new[] { "State", "ReasonsForNotSyncing" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(JobStatus), JobStatus.Parser, new[] { "Status", "JobType", "Message" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(LockInfo), LockInfo.Parser, new[] { "Status", "LockedBy", "LockTimeStamp" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(LockFileResult), LockFileResult.Parser, new[] { "FilePath", "Success", "ErrorMessage" }, null, null, null, null)
                }));
        }
        #endregion
    }
}

#endregion Designer generated code
