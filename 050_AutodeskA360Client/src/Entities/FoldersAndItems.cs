/*
 * Splits a JSON array of mixed resources into folder and item lists, keyed on each element's
 * "type" value; elements of any other type are dropped.
 */
using System.Collections.Generic;
using Autodesk.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.A360.Client.Entities
{
    [JsonConverter(typeof(FoldersAndItemsConverter))]
    public class FoldersAndItems
    {
        /// <summary>
        /// Setters can stay private because the converter fills these lists through their getters.
        /// </summary>
        public List<Folder> Folders { get; private set; } = new List<Folder>();
        public List<Item> Items { get; private set; } = new List<Item>();
    }

    public class FoldersAndItemsConverter : MixedCollectionConverter<FoldersAndItems>
    {
        public FoldersAndItemsConverter() : base(new TypeHandler[]
        {
            new TypeHandler<Folder>("folders", x => x.Folders),
            new TypeHandler<Item>("items", x => x.Items)
        })
        {
        }
    }
}
