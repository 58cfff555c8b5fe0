/*
 * Immutable value record describing one add-in: display name, unique id, relative executable path,
 * and whether loading it is required.
 */
using Autodesk.Common.IO;

namespace JALVIREX.Core.gRPC.AddIn;

[System.Diagnostics.DebuggerDisplay("{Name}: {ExeRelativePath}")]
internal sealed record AddInInfo(string Name, string UniqueId, FileRelativePath ExeRelativePath, bool IsRequired) : IAddInInfo;
