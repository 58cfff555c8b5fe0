/*
 * Builds the reflection descriptor for the ProcessesTypeCfg message from embedded serialized bytes
 * when the holder class is first used, and extends the partial message class so it can be read
 * through the contract interface, converting its integers to ProcessesType values.
 */
using Google.Protobuf.Reflection;
using System;
using System.Collections.Generic;

namespace JALVIREX.AddIns.Protobufs
{
    /// <summary>
    /// Holder for reflection information generated from ProcessesTypeCfg.proto
    /// </summary>
    public static class ProcessesTypeCfgReflection
    {
        /// <summary>
        /// Set once by the static constructor and only read afterwards through Descriptor.
        /// </summary>
        private static FileDescriptor descriptor;

        /// <summary>File descriptor for ProcessesTypeCfg.proto</summary>
        public static FileDescriptor Descriptor => descriptor;

        static ProcessesTypeCfgReflection()
        {
            // The Base64 pieces are joined in order before decoding, so they must not be reordered
            // or altered.
            byte[] descriptorData = Convert.FromBase64String(
                string.Concat(
                    "CiZQcm90b3MvQ3VycmVuY3kvUHJvY2Vzc2VzVHlwZUNmZy5wcm90bxIURk9T",
                    "LkFkZElucy5Qcm90b2J1ZnMiXAoQUHJvY2Vzc2VzVHlwZUNmZxIPCgdvcHRp",
                    "b25zGAEgAygFEhEKCXJlYWRfb25seRgCIAEoCBIVCg1kZWZhdWx0X3ZhbHVl",
                    "GAMgASgFEg0KBXZhbHVlGAQgASgFYgZwcm90bzM="));
            // No dependency files are passed, and the property names must match the message's
            // fields in declaration order.
            descriptor = FileDescriptor.FromGeneratedCode(
                descriptorData,
                new FileDescriptor[] { },
                new GeneratedClrTypeInfo(
                    null,
                    null,
                    new GeneratedClrTypeInfo[]
                    {
                        new GeneratedClrTypeInfo(
                            typeof(ProcessesTypeCfg),
                            ProcessesTypeCfg.Parser,
                            new[] { "Options", "ReadOnly", "DefaultValue", "Value" },
                            null,
                            null,
                            null,
                            null)
                    }));
        }
    }

    /// <summary>
    /// A processes IntegerCfg
    /// </summary>
    public partial class ProcessesTypeCfg : Contracts.IProcessesTypeCfg
    {
        /// <summary>
        /// The stored integer is cast directly, so 2 becomes (ProcessesType)2.
        /// </summary>
        Contracts.ProcessesType Contracts.IProcessesTypeCfg.Value =>
            (Contracts.ProcessesType)this.Value;

        IEnumerable<Contracts.ProcessesType> Contracts.IProcessesTypeCfg.Options =>
            IProcessCfgExtension.GetCfgOptions(this.Options);
    }
}
