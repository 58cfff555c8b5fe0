using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using System.Collections.Generic;

namespace JALVIREX.Providers
{
    /// <summary>
    /// Class that assists the provider with establishing the known properties and their defaults in the FileProperty model
    /// </summary>
    public sealed record KnownPropertySetConfiguration(string PropSetId, IEnumerable<DataTypeEnum> SupportedDataTypes, IDefaultFilePropDefAttributes DefaultAttributes, IEnumerable<IFilePropDef> FilePropDefs) : IKnownPropertySetConfiguration;
}
