/*
 * Contract that exposes a file reference's metadata as string-keyed pairs with untyped values.
 */
using System.Collections.Generic;

namespace Melvitia.RemoteFileSystem.Contracts;

public interface IFileReferenceMeta
{
    IEnumerable<KeyValuePair<string, object>> Metadata { get; }
}
