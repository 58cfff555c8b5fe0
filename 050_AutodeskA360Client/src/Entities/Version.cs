/*
 * Version resource bound to version attributes, links, relationships and JObject; its typed
 * equality defers to the base Equals.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Autodesk.A360.Client.Entities
{
    public class Version : ApiResource<VersionAttributes, VersionLinks, VersionRelationships, JObject>, IEquatable<Version>
    {
        public bool Equals(Version other)
        {
            return base.Equals(other);
        }
    }
}
