/*
 * Decodes an embedded, serialized protobuf schema once, in the static constructor, and publishes
 * the resulting file descriptor for reflection over GetFilePropertiesResult.
 */
using JALVIREX.AddIns.Contracts;
using System;
using System.Linq;

namespace JALVIREX.AddIns.Protobufs
{
    public static class GetFilePropertiesResultReflection
    {
        private static Google.Protobuf.Reflection.FileDescriptor descriptor;

        public static Google.Protobuf.Reflection.FileDescriptor Descriptor => descriptor;

        /// <summary>
        /// The runtime runs this before Descriptor is first read, so the three dependency
        /// descriptors it reads must be loadable by then.
        /// </summary>
        static GetFilePropertiesResultReflection()
        {
            // The Base64 chunks are joined and decoded into the serialized schema. The dependency
            // descriptors are passed in alongside it, and the type info binds the message to its
            // CLR type, its parser and its four property names, with RpcStatus also named as its
            // only oneof.
            descriptor = Google.Protobuf.Reflection.FileDescriptor.FromGeneratedCode(System.Convert.FromBase64String(string.Concat(new string[]
            {
                "Ci1Qcm90b3MvQ3VycmVuY3kvR2V0RmlsZVByb3BlcnRpZXNSZXN1bHQucHJv", "dG8SFEZPUy5BZGRJbnMuUHJvdG9idWZzGixQcm90b3MvQ3VycmVuY3kvUHJv", "dmlkZXJQcm9wZXJ0eVJlc3VsdC5wcm90bxoiUHJvdG9zL0N1cnJlbmN5L0Zp", "bGVQcm9wZXJ0eS5wcm90bxoXZ29vZ2xlL3JwYy9zdGF0dXMucHJvdG8i8AEK", "F0dldEZpbGVQcm9wZXJ0aWVzUmVzdWx0EkYKEFJlc3VsdFByb3BlcnRpZXMY", "ASADKAsyLC5GT1MuQWRkSW5zLlByb3RvYnVmcy5Qcm92aWRlclByb3BlcnR5", "UmVzdWx0EjoKDkZpbGVQcm9wZXJ0aWVzGAIgAygLMiIuRk9TLkFkZElucy5Q", "cm90b2J1ZnMuRmlsZVByb3BlcnR5EhcKD1Byb2Nlc3NlZFN0YXR1cxgDIAEo", "BRIqCglScGNTdGF0dXMYBCABKAsyEi5nb29nbGUucnBjLlN0YXR1c0gAiAEB", "QgwKCl9ScGNTdGF0dXNiBnByb3RvMw=="
            })),
                new Google.Protobuf.Reflection.FileDescriptor[] { ProviderPropertyResultReflection.Descriptor, FilePropertyReflection.Descriptor, Google.Rpc.StatusReflection.Descriptor },
                new Google.Protobuf.Reflection.GeneratedClrTypeInfo(null, null, new Google.Protobuf.Reflection.GeneratedClrTypeInfo[]
                {
                    new Google.Protobuf.Reflection.GeneratedClrTypeInfo(typeof(GetFilePropertiesResult), GetFilePropertiesResult.Parser, new string[] { "ResultProperties", "FileProperties", "ProcessedStatus", "RpcStatus" }, new string[] { "RpcStatus" }, null, null, null)
                }));
        }
    }
}
