using Autodesk.Common.IO;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IPathRequiringScanEventArgs
{
    FileSystemPath ChangedPath { get; }
}
