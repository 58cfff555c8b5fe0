/*
 * Builds JSON bodies with System.Text.Json nodes, one for a new file's components and one for a
 * list of relationships.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Autodesk.Extensions.Collections;

namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities;

internal static class ToJsonNodeUtil
{
    /// <summary>
    /// Returns {itemProperties:{type:"File",name,parentFolderId,hidden:false},
    /// fileProperties:{mimeType,fileType,size}}. Hidden is always false, and size is written as a
    /// JSON number, while FilePropertiesComponent reads it back as a string.
    /// </summary>
    internal static JsonNode FileComponentsToJson(string name, string parentFolderId, string mimeType,
        string fileType, long size)
    {
        var itemPropertiesComponent = new JsonObject
        {
            { "type", "File" },
            { "name", name },
            { "parentFolderId", parentFolderId },
            { "hidden", false }
        };

        var fileProperities = new JsonObject
        {
            { "mimeType", mimeType },
            { "fileType", fileType },
            { "size", size }
        };

        var components = new JsonObject
        {
            { "itemProperties", itemPropertiesComponent },
            { "fileProperties", fileProperities }
        };

        return components;
    }

    internal static JsonNode RelationshipsToJson(IEnumerable<Relationship> relations)
    {
        var relationshipsNode = new JsonArray();

        // Each relationship adds its own ToJsonNode result as one array element, and an empty
        // sequence gives [].
        relations.ForEach(x => relationshipsNode.Add(x.ToJsonNode()));

        return relationshipsNode;
    }
}
