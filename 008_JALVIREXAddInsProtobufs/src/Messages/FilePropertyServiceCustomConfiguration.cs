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
    public sealed partial class FilePropertyServiceCustomConfiguration : IFilePropertyServiceCustomConfiguration
    {
        public FilePropertyServiceCustomConfiguration(string providerCustomConfigurationFilePath, BlockPropertyCfg blockPropertyConfiguration) : this()
        {
            ProviderCustomConfigurationFilePath = providerCustomConfigurationFilePath ?? string.Empty;
            BlockPropertyConfiguration = blockPropertyConfiguration;
        }

        IBlockPropertyCfg IFilePropertyServiceCustomConfiguration.BlockPropertyConfiguration
        {
            get => BlockPropertyConfiguration;
            set => BlockPropertyConfiguration = value == null ? null : value as BlockPropertyCfg ?? new BlockPropertyCfg(value.SupportsBlockProperty, value.BlockFilterNames);
        }
    }
}
