/*
 * Holds an item Id that cannot change after construction; the copy constructor lets a holder keep
 * its own copy of another IItem.
 */
using Melvitia.Server.Core.Configuration.Serialization;

namespace Melvitia.Server.Core.Configuration
{
    internal class Item : IItem
    {
        public Item(string id)
        {
            this.Id = id;
        }

        public Item(IItem item)
        {
            this.Id = item.Id;
        }


        public string Id { get; private set; }
    }
}
