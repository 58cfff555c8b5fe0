/*
 * Person resource with name, membership type and role attributes. It reuses PageLinks as its links
 * type and keeps relationships and meta as raw JObject values. Equality follows the base
 * Type-and-Id rule.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Autodesk.A360.Client.Entities
{
    public class Person : ApiResource<PersonAttributes, PageLinks, JObject, JObject>, IEquatable<Person>
    {
        public bool Equals(Person other)
        {
            return base.Equals(other);
        }
    }

    public class PersonAttributes
    {
        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("membershipType")]
        public string MembershipType { get; set; }

        [JsonProperty("role")]
        public string Role { get; set; }
    }

    /// <summary>
    /// Self, prev, next, first and last URLs as strings; each one is null when the payload omits
    /// it.
    /// </summary>
    public class PageLinks
    {
        [JsonProperty("self")]
        public string Self { get; set; }

        [JsonProperty("prev")]
        public string Prev { get; set; }

        [JsonProperty("Next")]
        public string Next { get; set; }

        [JsonProperty("First")]
        public string First { get; set; }

        [JsonProperty("Last")]
        public string Last { get; set; }
    }
}
