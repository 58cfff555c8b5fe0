/*
 * Holds the attribute collection of a file version's value, which IsCompositeDesign can query.
 */
using System;
using System.Collections.Generic;

namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities;

public sealed class FileVersionItemValue
{
    /// <summary>
    /// A null collection throws, but an empty one is accepted.
    /// </summary>
    public FileVersionItemValue(ICollection<Attribute> attributes)
    {
        Attributes = attributes ?? throw new ArgumentNullException(nameof(attributes));
    }

    public ICollection<Attribute> Attributes { get; }
}
