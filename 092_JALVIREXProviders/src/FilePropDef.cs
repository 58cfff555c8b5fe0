using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.Providers
{
    /// <summary>
    /// <para>Internal Use Only</para> is not stable API
    /// </summary>
    /// <remarks>
    /// private use that is used across assemblies
    /// <para>Internal Use Only</para> is not stable API.
    /// file property definition used to create file instances.
    /// <param name="Id">arbitrary but depends on category of property</param>
    /// <param name="DataType">enumerates the possible types of data properties</param>
    /// <param name="ReadWrite">read write or not</param>
    /// <param name="CanRemove">from the config file.</param>
    /// <param name="CanCreateNew">from the config file.</param>
    /// <param name="DisplayName">from the localized config</param>
    /// <param name="DisplayNameSuffix">from the config file.</param>
    /// <param name="Classification">from the config file.</param>
    /// <param name="GlobalKey">unique key</param>
    /// </remarks>
    public sealed record FilePropDef(string Id,
        DataTypeEnum DataType,
        ReadWriteEnum ReadWrite,
        bool CanRemove,
        bool CanCreateNew,
        string DisplayName,
        string DisplayNameSuffix,
        ClassificationEnum Classification,
        string GlobalKey) 
        : IFilePropDef;
}
