using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Google.Protobuf;
using Google.Protobuf.Collections;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs.Extensions;

namespace JALVIREX.AddIns.Protobufs
{
    public sealed partial class FilePropertyServiceCustomConfigurationMessage
    {
        /// <summary>A null configuration travels as a message without the field.</summary>
        public FilePropertyServiceCustomConfigurationMessage(FilePropertyServiceCustomConfiguration filePropertyServiceCustomConfiguration) : this()
        {
            FilePropertyServiceCustomConfiguration = filePropertyServiceCustomConfiguration;
        }
    }
}
