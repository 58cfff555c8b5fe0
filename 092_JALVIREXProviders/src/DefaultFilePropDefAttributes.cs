using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.Providers
{
    /// <summary>
    /// per property data used by the cfg manager.
    /// </summary>
    /// <param name="ReadWrite">from the config file.</param>
    /// <param name="CanCreateNew">from the config file.</param>
    /// <param name="Classification">from the config file.</param>
    /// <param name="DisplayNameSuffix">from the config file.</param>
    public sealed record DefaultFilePropDefAttributes(ReadWriteEnum? ReadWrite,
        bool? CanCreateNew,
        ClassificationEnum? Classification,
        string DisplayNameSuffix) : IDefaultFilePropDefAttributes;
}
