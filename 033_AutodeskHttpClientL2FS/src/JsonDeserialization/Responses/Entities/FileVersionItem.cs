/*
 * Wraps the "$value" object of a file version item, which holds that version's attributes.
 */
using System;
using System.Text.Json.Serialization;

namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities;

public sealed class FileVersionItem
{
    /// <summary>
    /// A null value throws, so Value is never null.
    /// </summary>
    public FileVersionItem(FileVersionItemValue value)
    {
        Value = value ?? throw new ArgumentNullException(nameof(value));
    }

    [JsonPropertyName("$value")]
    public FileVersionItemValue Value { get; }
}
