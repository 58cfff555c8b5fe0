using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.AddIns.FileOperationProviders.MSOfficeOpenXml
{
    /// <summary>
    /// One property part of an Open XML package. Updates the pending properties it can find (or
    /// create) in its part, records a result for each and writes the part back when it changed.
    /// </summary>
    internal abstract class PropertySection
    {
        protected readonly XmlNamespaceManager nsManager = new XmlNamespaceManager(new NameTable());
        protected readonly ILogging logging;
        private readonly string searchPattern;

        protected PropertySection(string sectionName, string searchPattern, ILogging logging)
        {
            SectionName = sectionName;
            this.searchPattern = searchPattern;
            this.logging = logging;
        }

        /// <summary>
        /// Part name inside the package, e.g. "/docProps/core.xml".
        /// </summary>
        public string SectionName { get; }

        /// <summary>
        /// Sets the value of every pending property found in this part; a property that is not there
        /// is created when the section accepts it. Handled properties get a result in results; the
        /// others stay pending for the next section.
        /// </summary>
        public void UpdateProperties(Package filePackage, List<FileProperty> pendingProperties, List<UpdatedFileProperty> results)
        {
            var partUri = new Uri(SectionName, UriKind.Relative);
            var xDoc = new XmlDocument();
            PackagePart part;
            var changed = false;
            if (filePackage.PartExists(partUri))
            {
                part = filePackage.GetPart(partUri);
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (var stream = part.GetStream(FileMode.Open, FileAccess.Read))
                using (var reader = XmlReader.Create(stream, settings))
                {
                    xDoc.Load(reader);
                }
            }
            else
            {
                if (!pendingProperties.Any(CanAddNewProperty))
                {
                    return;
                }
                part = CreatePackage(filePackage, xDoc);
                if (part == null)
                {
                    return;
                }
                changed = true;
            }

            foreach (var fileProperty in pendingProperties)
            {
                string name;
                if (!GetKnownPropertySearchString(fileProperty, out name))
                {
                    if (!CanAddNewProperty(fileProperty))
                    {
                        continue;
                    }
                    name = fileProperty.PropId;
                }

                XmlNode node;
                try
                {
                    node = xDoc.SelectSingleNode(string.Format(searchPattern, name), nsManager);
                }
                catch (XPathException)
                {
                    continue;
                }

                bool updated;
                if (node != null)
                {
                    string dataType;
                    string value;
                    GetDataTypeAndValue(fileProperty, out dataType, out value);
                    updated = SetPropertyValue(node, value);
                }
                else
                {
                    updated = CreateNewPropertyNode(xDoc, fileProperty);
                }

                if (updated)
                {
                    results.Add(new UpdatedFileProperty(fileProperty, FileState.Updated, null, null));
                    changed = true;
                }
            }

            if (changed)
            {
                using (var stream = part.GetStream(FileMode.Create, FileAccess.Write))
                {
                    xDoc.Save(stream);
                }
            }
        }

        /// <summary>
        /// Creates the element of a property that is not yet in the part; false leaves it pending.
        /// </summary>
        protected abstract bool CreateNewPropertyNode(XmlDocument xDoc, FileProperty fileProperty);

        /// <summary>
        /// Whether a property this section does not know may still be looked up and created here.
        /// </summary>
        protected virtual bool CanAddNewProperty(FileProperty fileProperty)
        {
            return false;
        }

        /// <summary>
        /// Creates the part when the package has none; null means this section cannot add it.
        /// </summary>
        protected virtual PackagePart CreatePackage(Package filePackage, XmlDocument xDoc)
        {
            return null;
        }

        /// <summary>
        /// The node that carries the value of a property element.
        /// </summary>
        protected virtual XmlNode GetValueNode(XmlNode xNode)
        {
            return xNode;
        }

        /// <summary>
        /// The element name of a known property of this part, found by its property set and id.
        /// </summary>
        protected bool GetKnownPropertySearchString(FileProperty fileProperty, out string propNameToBeSearched)
        {
            var known = FilePropertyManager.PropertyDefinitionDictionary.FirstOrDefault(x =>
                x.Value.SectionName == SectionName &&
                string.Equals(x.Value.PropertySetId, fileProperty.PropSetId, StringComparison.OrdinalIgnoreCase) &&
                x.Value.PropertyId == fileProperty.PropId);
            propNameToBeSearched = known.Key;
            return known.Key != null;
        }

        /// <summary>
        /// The vt element a new property is stored with and the value as XML text.
        /// </summary>
        protected void GetDataTypeAndValue(FileProperty fileProperty, out string dataType, out string value)
        {
            string knownName;
            dataType = GetKnownPropertySearchString(fileProperty, out knownName)
                ? FilePropertyManager.PropertyDefinitionDictionary[knownName].NativeDbType
                : FilePropertyManager.PropertyDataTypeDictionary[fileProperty.PropertyDataType];

            switch (fileProperty.Value)
            {
                case null:
                    value = string.Empty;
                    break;
                case DateTime date:
                    value = XmlConvert.ToString(date.ToUniversalTime(), "yyyy-MM-ddTHH:mm:ssZ");
                    break;
                case bool flag:
                    value = XmlConvert.ToString(flag);
                    break;
                case byte[] bytes:
                    value = Encoding.UTF8.GetString(bytes);
                    break;
                default:
                    value = Convert.ToString(fileProperty.Value, CultureInfo.InvariantCulture);
                    break;
            }
        }

        /// <summary>
        /// Writes the value into the value node of a property element; false when there is none.
        /// </summary>
        protected bool SetPropertyValue(XmlNode xNode, string value)
        {
            var valueNode = GetValueNode(xNode);
            if (valueNode == null)
            {
                return false;
            }
            valueNode.InnerText = value;
            return true;
        }
    }
}
