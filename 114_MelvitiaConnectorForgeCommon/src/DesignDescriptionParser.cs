/*
 * Converts raw JSON text into a DesignDescriptionRoot entity tree, going from the root through the
 * design description, design graphs, design objects and references down to relationships. Parse
 * reads the text with JToken and passes each nested object to the matching private parser. Each
 * parser walks the object's properties and matches names case-insensitively. A value is assigned
 * only when its JSON token type is the expected one, and everything else is skipped. Nested arrays
 * become deferred LINQ queries rather than lists, so everything below DesignDescription's scalar
 * fields is parsed only when, and each time, a caller enumerates those sequences.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Autodesk.Derivatives.Client.Entities.DesignDescription;

namespace Melvitia.Connector.Forge.Common
{
  /// <summary>
  /// Has no state: every member is static and builds new entity instances, and null stands for
  /// input that is not a JSON object.
  /// </summary>
  internal static class DesignDescriptionParser
  {
    /// <summary>
    /// Returns null when the text parses to something other than an object, such as "[1,2]" or
    /// "\"x\"". Malformed JSON text makes JToken.Parse throw, and that exception is outside the
    /// try, so it reaches the caller.
    /// </summary>
    public static DesignDescriptionRoot Parse(string rawJson)
    {
      var jObj = JToken.Parse(rawJson) as JObject;
      if (jObj == null) return null;

      var result = new DesignDescriptionRoot();

      // The catch covers only work done eagerly here: the root scalars and
      // ParseDesignDescription's own scalar fields. Parsing of designGraphs and everything below
      // runs later, during enumeration, outside this try.
      try
      {
        // Unknown properties are ignored, and "Name" or "NAME" fill Name just as "name" does. A
        // value of the wrong JSON type, such as "version": 2, leaves the property unset.
        foreach (var prop in jObj.Properties())
        {
          if (prop.Name.Equals("name", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
          {
            result.Name = prop.Value.ToObject<string>();
          }
          else if (prop.Name.Equals("version", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
          {
            result.Version = prop.Value.ToObject<string>();
          }
          else if (prop.Name.Equals("designDescription", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.Object)
          {
            // The Object type check above means this cast cannot yield null, so
            // ParseDesignDescription always receives a real object here.
            result.DesignDescription = ParseDesignDescription(prop.Value as JObject);
          }
        }
      }
      catch
      {
        return null;
      }

      return result;
    }

    private static DesignDescription ParseDesignDescription(JObject obj)
    {
      if (obj == null) return null;

      var designDescription = new DesignDescription();

      foreach (var prop in obj.Properties())
      {
        if (prop.Name.Equals("id", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
        {
          designDescription.Id = prop.Value.ToObject<string>();
        }
        else if (prop.Name.Equals("currentVersion", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
        {
          designDescription.CurrentVersion = prop.Value.ToObject<string>();
        }
        else if (prop.Name.Equals("name", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
        {
          designDescription.Name = prop.Value.ToObject<string>();
        }
        else if (prop.Name.Equals("designGraphs", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.Array)
        {
          var objArr = prop.Value as JArray;
          if (objArr != null)
          {
            // Each element goes through ParseDesignGraphs, and elements that are not objects cast
            // to null, come back null and are dropped, so [{...}, 3, null] yields one graph. The
            // query is never materialized, so every enumeration re-parses and builds new
            // DesignGraph instances.
            designDescription.DesignGraphs = objArr.Select(item => ParseDesignGraphs(item as JObject)).Where(p => p != null);
          }
        }
      }

      return designDescription;
    }

    private static DesignGraph ParseDesignGraphs(JObject obj)
    {
      if (obj == null) return null;

      var designGraph = new DesignGraph();

      foreach (var prop in obj.Properties())
      {
        if (prop.Name.Equals("creationDate", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
        {
          // The date is kept as the raw JSON string; no date parsing happens here.
          designGraph.CreationDate = prop.Value.ToObject<string>();
        }
        else if (prop.Name.Equals("creatingService", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
        {
          designGraph.CreatingService = prop.Value.ToObject<string>();
        }

        else if (prop.Name.Equals("rootIds", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.Array)
        {
          var objArr = prop.Value as JArray;
          if (objArr != null)
          {
            // Unlike the named fields, these elements are converted with ToObject<int> without a
            // token type check. An element that cannot convert throws only when RootIds is
            // enumerated.
            designGraph.RootIds = objArr.Select(item => item.ToObject<int>());
          }
        }
        else if (prop.Name.Equals("designObjects", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.Array)
        {
          var objArr = prop.Value as JArray;
          if (objArr != null)
          {
            designGraph.DesignObjects = objArr.Select(item => ParseDesignObject(item as JObject)).Where(p => p != null);
          }
        }
        else if (prop.Name.Equals("designObjectRefs", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.Array)
        {
          var objArr = prop.Value as JArray;
          if (objArr != null)
          {
            // Refs use the same design object shape and parser, so they get the same fields and
            // the same dropping of non-object entries.
            designGraph.DesignObjectRefs = objArr.Select(item => ParseDesignObject(item as JObject)).Where(p => p != null);
          }
        }
      }

      return designGraph;
    }

    private static DesignObject ParseDesignObject(JObject obj)
    {
      if (obj == null) return null;

      var designObject = new DesignObject();

      foreach (var prop in obj.Properties())
      {
        // Numeric fields require an Integer token, so 3.0 or "3" is skipped and Id is left unset.
        if (prop.Name.Equals("id", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.Integer)
        {
          designObject.Id = prop.Value.ToObject<int>();
        }
        else if (prop.Name.Equals("version", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.Integer)
        {
          designObject.Version = prop.Value.ToObject<int>();
        }
        else if (prop.Name.Equals("about", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
        {
          designObject.About = prop.Value.ToObject<string>();
        }
        else if (prop.Name.Equals("lineage", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
        {
          designObject.Lineage = prop.Value.ToObject<string>();
        }
        else if (prop.Name.Equals("from", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
        {
          designObject.From = prop.Value.ToObject<string>();
        }
        else if (prop.Name.Equals("relativePath", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
        {
          designObject.RelativePath = prop.Value.ToObject<string>();
        }
        else if (prop.Name.Equals("downloadAs", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
        {
          designObject.DownloadAs = prop.Value.ToObject<string>();
        }

        else if (prop.Name.Equals("friendlyName", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
        {
          designObject.FriendlyName = prop.Value.ToObject<string>();
        }
        else if (prop.Name.Equals("displayName", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
        {
          designObject.DisplayName = prop.Value.ToObject<string>();
        }
        else if (prop.Name.Equals("rootFile", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
        {
          designObject.RootFile = prop.Value.ToObject<string>();
        }
        else if (prop.Name.Equals("contentType", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
        {
          designObject.ContentType = prop.Value.ToObject<string>();
        }
        else if (prop.Name.Equals("zipped", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.Boolean)
        {
          // Only JSON true or false is accepted; the string "true" is skipped.
          designObject.Zipped = prop.Value.ToObject<bool>();
        }

        else if (prop.Name.Equals("shareInfo", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.Object)
        {
          // shareInfo is not parsed further. The property holds the same JObject instance that
          // sits in the parsed tree, so a change made through one is seen through the other.
          designObject.ShareInfo = prop.Value as JObject;
        }

        else if (prop.Name.Equals("metadata", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.Object)
        {
          // Stored the same way as ShareInfo, as the unparsed JObject from the tree.
          designObject.Metadata = prop.Value as JObject;
        }

        else if (prop.Name.Equals("references", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.Array)
        {
          var objArr = prop.Value as JArray;
          if (objArr != null)
          {
            // Parsed lazily like the other nested arrays, so ParseReference runs only when
            // References is enumerated.
            designObject.References = objArr.Select(item => ParseReference(item as JObject)).Where(p => p != null);
          }
        }
      }

      return designObject;
    }

    private static Reference ParseReference(JObject obj)
    {
      if (obj == null) return null;

      var reference = new Reference();

      foreach (var prop in obj.Properties())
      {
        if (prop.Name.Equals("type", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
        {
          reference.Type = prop.Value.ToObject<string>();
        }
        else if (prop.Name.Equals("ids", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.Array)
        {
          var objArr = prop.Value as JArray;
          if (objArr != null)
          {
            // Converted like RootIds: there is no type check, and a failure surfaces only when Ids
            // is enumerated.
            reference.Ids = objArr.Select(item => item.ToObject<int>());
          }
        }

        else if (prop.Name.Equals("relationships", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.Array)
        {
          var objArr = prop.Value as JArray;
          if (objArr != null)
          {
            // Non-object entries are dropped through the same null filter used for graphs and
            // objects.
            reference.Relationships = objArr.Select(item => ParseRelationship(item as JObject)).Where(p => p != null);
          }
        }
      }

      return reference;
    }

    private static Relationship ParseRelationship(JObject obj)
    {
      if (obj == null) return null;

      var relationship = new Relationship();

      foreach (var prop in obj.Properties())
      {
        // The relationship id follows the same Integer-only rule as DesignObject.Id, and its
        // metadata stays an unparsed JObject.
        if (prop.Name.Equals("id", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.Integer)
        {
          relationship.Id = prop.Value.ToObject<int>();
        }
        else if (prop.Name.Equals("metadata", StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.Object)
        {
          relationship.Metadata = prop.Value as JObject;
        }
      }

      return relationship;
    }
  }
}
