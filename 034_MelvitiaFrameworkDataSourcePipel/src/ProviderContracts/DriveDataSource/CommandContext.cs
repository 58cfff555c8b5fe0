using System;
using System.Linq;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Contract for the execution of a command
    /// </summary>
    [Serializable]
    public struct CommandContext
    {
        /// <summary>
        /// Constructor for CommandContext.
        /// </summary>
        public CommandContext(ItemContract[] items, ItemContract container, IntPtr parentHwnd)
            : this()
        {
            this.Items = items;
            this.Container = container;
            // ParentHwnd is a window handle from the host process, passed through as a raw IntPtr
            // value.
            this.ParentHwnd = parentHwnd;
        }

        /// <summary>
        /// The item(s) which a command was executed on.
        /// </summary>
        public ItemContract[] Items { get; set; }

        /// <summary>
        /// The container context where the command was executed (e.g. not on an item, but the background where right click happened).
        /// </summary>
        public ItemContract Container { get; set; }

        /// <summary>
        /// The window handle for the parent window of the link card.
        /// </summary>
        public IntPtr ParentHwnd { get; set; }

        /// <summary>
        /// See <see cref="Object.Equals(object)">Object.Equals</see>
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is CommandContext))
            {
                return false;
            }

            CommandContext item = (CommandContext)obj;
            // Items are compared element by element in order (a null array equals only another null
            // array), Container by its own Equals, and the handle by value.
            return (this.Items == null || item.Items == null ? this.Items == item.Items : this.Items.SequenceEqual(item.Items))
                && this.Container.Equals(item.Container) && this.ParentHwnd == item.ParentHwnd;
        }

        /// <summary>
        /// See <see cref="IEquatable{CommandContext}.Equals(CommandContext)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator ==(CommandContext item1, CommandContext item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="IEquatable{CommandContext}.Equals(CommandContext)">IEquatable.Equals</see>
        /// </summary>
        public static bool operator !=(CommandContext item1, CommandContext item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// See <see cref="Object.GetHashCode()">Object.GetHashCode</see>
        /// </summary>
        public override int GetHashCode()
        {
            return this.Items == null ? 0 : this.Items.Length;
        }
    }
}
