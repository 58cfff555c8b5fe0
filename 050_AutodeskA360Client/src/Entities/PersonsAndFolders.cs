/*
 * Splits a mixed JSON array into Person and Folder lists: elements typed "people" go to Persons,
 * "folders" to Folders, and any other type is dropped.
 */
using System.Collections.Generic;

namespace Autodesk.A360.Client.Entities
{
    [Newtonsoft.Json.JsonConverter(typeof(PersonsAndFoldersConverter))]
    public class PersonsAndFolders
    {
        /// <summary>
        /// Private setters suffice; the converter appends through the getters.
        /// </summary>
        public List<Person> Persons {get; private set; } = new List<Person>();
        public List<Folder> Folders {get; private set; } = new List<Folder>();

    }

    public class PersonsAndFoldersConverter : MixedCollectionConverter<PersonsAndFolders>
    {
        public PersonsAndFoldersConverter() : base(new TypeHandler[]
        {
            new TypeHandler<Person>("people", x => x.Persons),
            new TypeHandler<Folder>("folders", x => x.Folders)
        })
        {
        }
    }
}
