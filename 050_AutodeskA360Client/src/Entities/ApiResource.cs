/*
 * Base type for the resource entities: maps id, type, attributes, links, relationships and meta
 * onto typed properties. Identity depends only on Type plus Id, so two instances with different
 * attributes still compare equal.
 */
using Newtonsoft.Json;
using System;

namespace Autodesk.A360.Client.Entities
{
    public class ApiResource<A, L, R, M> : IEquatable<ApiResource<A, L, R, M>>
        where A : class
        where L : class
        where R : class
        where M : class
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("attributes")]
        public A Attributes { get; set; }

        [JsonProperty("links")]
        public L Links { get; set; }

        [JsonProperty("relationships")]
        public R Relationships { get; set; }

        [JsonProperty("meta")]
        public M Metadata { get; set; }

        /// <summary>
        /// Compares only Type and Id with ordinal string equality, and a null argument yields
        /// false.
        /// </summary>
        public bool Equals(ApiResource<A, L, R, M> other)
        {
            // This goes through the overloaded ==, which reaches static object.Equals and returns
            // true only when other is null, so no recursion happens.
            if (other == null)
            {
                return false;
            }

            return Type == other.Type && Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(objA: this, objB: obj))
            {
                return true;
            }

            // An object of any other type becomes null through as, which the typed Equals turns
            // into false.
            return Equals(obj as ApiResource<A, L, R, M>);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Id's hash times 397, XOR Type's hash, with null counting as 0; unchecked lets
                // the product wrap on overflow. With both values null the result is 0. It uses the
                // same two fields as Equals.
                return ((Id != null ? Id.GetHashCode() : 0) * 397) ^ (Type != null ? Type.GetHashCode() : 0);
            }
        }

        public static bool operator ==(ApiResource<A, L, R, M> left, ApiResource<A, L, R, M> right)
        {
            // Static object.Equals treats two nulls as equal and a single null as unequal;
            // otherwise it calls the virtual Equals(object) above.
            return Equals(objA: left, objB: right);
        }

        public static bool operator !=(ApiResource<A, L, R, M> left, ApiResource<A, L, R, M> right)
        {
            return !Equals(objA: left, objB: right);
        }
    }
}
