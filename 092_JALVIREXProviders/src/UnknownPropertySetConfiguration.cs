using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.Providers
{
    public sealed record UnknownPropertySetConfiguration(IEnumerable<DataTypeEnum> SupportedDataTypes, IDefaultFilePropDefAttributes DefaultAttributes, bool IsSupported) : IUnknownPropertySetConfiguration;
}
