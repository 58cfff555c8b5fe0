/*
 * Contracts for an add-in's id, name, executable path relative to a root folder and required flag,
 * and a source listing them.
 */
using Autodesk.Common.IO;

namespace JALVIREX.Core.gRPC.AddIn
{
    internal interface IAddInInfo
    {
        string UniqueId { get; }
        string Name { get; }
        FileRelativePath ExeRelativePath { get; }
        bool IsRequired { get; }
    }

    internal interface IAddInInfoRepository
    {
        System.Collections.Generic.IEnumerable<IAddInInfo> AddInInfos { get; }
    }
}
