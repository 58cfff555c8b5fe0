namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;

    [Serializable()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct BridgeProviderInformation
    {

        private string _name;

        private string _version;

        private DataSourceCapabilities _capabilities;

        public BridgeProviderInformation(string name, string version, DataSourceCapabilities capabilities)
        {
            this._name = name;
            this._version = version;
            this._capabilities = capabilities;
        }

        public string Name
        {
            get
            {
                return this._name;
            }

            set
            {
                this._name = value;
            }
        }

        public string Version
        {
            get
            {
                return this._version;
            }

            set
            {
                this._version = value;
            }
        }

        public DataSourceCapabilities Capabilities
        {
            get
            {
                return this._capabilities;
            }

            set
            {
                this._capabilities = value;
            }
        }
    }

    [Serializable()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct ShouldUploadItemsResponse
    {

        private SkipUploadItem[] _itemsToSkip;

        public ShouldUploadItemsResponse(SkipUploadItem[] itemsToSkip)
        {
            this._itemsToSkip = itemsToSkip;
        }

        public SkipUploadItem[] ItemsToSkip
        {
            get
            {
                return this._itemsToSkip;
            }

            set
            {
                this._itemsToSkip = value;
            }
        }
    }

    [Serializable()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct SkipUploadItem
    {

        private Item _sourceItem;

        private Item _destinationItem;

        public SkipUploadItem(Item sourceItem, Item destinationItem)
        {
            this._sourceItem = sourceItem;
            this._destinationItem = destinationItem;
        }

        public Item SourceItem
        {
            get
            {
                return this._sourceItem;
            }

            set
            {
                this._sourceItem = value;
            }
        }

        public Item DestinationItem
        {
            get
            {
                return this._destinationItem;
            }

            set
            {
                this._destinationItem = value;
            }
        }
    }

    [Serializable()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct UploadableItem
    {

        private Item _sourceItem;

        private string _destinationRelativePath;

        private Item _destinationItem;

        public UploadableItem(Item sourceItem, string destinationRelativePath, Item destinationItem)
        {
            this._sourceItem = sourceItem;
            this._destinationRelativePath = destinationRelativePath;
            this._destinationItem = destinationItem;
        }

        public Item SourceItem
        {
            get
            {
                return this._sourceItem;
            }

            set
            {
                this._sourceItem = value;
            }
        }

        public Item DestinationItem
        {
            get
            {
                return this._destinationItem;
            }

            set
            {
                this._destinationItem = value;
            }
        }

        public string DestinationRelativePath
        {
            get
            {
                return this._destinationRelativePath;
            }

            set
            {
                this._destinationRelativePath = value;
            }
        }
    }

    [Serializable()]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct UploadedItem
    {

        private Item _sourceItem;

        private Item _destinationItem;

        private KeyValuePair[] _properties;

        private FilePath _filePath;

        public UploadedItem(Item sourceItem, Item destinationItem, KeyValuePair[] properties, FilePath filePath)
        {
            this._sourceItem = sourceItem;
            this._destinationItem = destinationItem;
            this._properties = properties;
            this._filePath = filePath;
        }

        public Item SourceItem
        {
            get
            {
                return this._sourceItem;
            }
        }

        public Item DestinationItem
        {
            get
            {
                return this._destinationItem;
            }
        }

        public KeyValuePair[] Properties
        {
            get
            {
                return this._properties;
            }
        }

        public FilePath FilePath
        {
            get
            {
                return this._filePath;
            }
        }
    }
}

namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500
{
    using System.Collections.Generic;
    using Bridges;

    public class ItemComparer : IEqualityComparer<Item>
    {
        /// <summary>
        /// Item by item comparer
        /// </summary>
        /// <param name="x">
        /// Item1.
        /// </param>
        /// <param name="y">
        /// Item2.
        /// </param>
        /// <returns>
        /// Returns true if the two items are equal otherwise false
        /// </returns>
        public bool Equals(Item x, Item y)
        {
            return string.Equals(x.Id, y.Id);
        }

        /// <summary>
        /// Get hash code of an item
        /// </summary>
        /// <param name="obj">
        /// Item to get the hash code of.
        /// </param>
        /// <returns>
        /// Returns hash code.
        /// </returns>
        public int GetHashCode(Item obj)
        {
            return obj.Id == null ? 0 : obj.Id.GetHashCode();
        }
    }
}
