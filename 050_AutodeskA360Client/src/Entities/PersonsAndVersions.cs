/*
 * Splits a mixed JSON array into Person and Version lists through PersonsAndVersionsConverter:
 * "people" elements fill Persons, "versions" elements fill Versions, and other types are dropped.
 */
using System.Collections.Generic;
using Autodesk.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.A360.Client.Entities
{
    [JsonConverter(typeof(PersonsAndVersionsConverter))]
    public class PersonsAndVersions
    {
        /// <summary>
        /// These are public writable fields rather than properties with private setters, so callers
        /// can replace the lists; the converter only appends to them.
        /// </summary>
        public List<Person> Persons = new List<Person>();
        public List<Autodesk.A360.Client.Entities.Version> Versions = new List<Autodesk.A360.Client.Entities.Version>();
    }

    public class PersonsAndVersionsConverter : MixedCollectionConverter<PersonsAndVersions>
    {
        public PersonsAndVersionsConverter() : base(new TypeHandler[]
        {
            new TypeHandler<Person>("people", x => x.Persons),
            new TypeHandler<Autodesk.A360.Client.Entities.Version>("versions", x => x.Versions)
        })
        {
        }
    }
}
