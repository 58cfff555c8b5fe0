/*
 * Writes the extended properties in app.xml through the shared PropertySection logic. The
 * constructor gives the base the part path and an XPath pattern that finds a property by its
 * element name, and registers the prefixes that pattern uses. When a property has no node yet,
 * CreateNewPropertyNode builds one from the property's known name, sets its value and appends it
 * under the root Properties element.
 */
using System.Xml;
using JALVIREX.Providers.Contracts;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;

namespace JALVIREX.AddIns.FileOperationProviders.MSOfficeOpenXml
{
    internal sealed class AppProperties : PropertySection
    {
        #region ctor
        public AppProperties(ILogging logging)
            : base("/docProps/app.xml", "//d:Properties/d:{0}", logging)
        {
            // The d prefix must match the one in the XPath pattern given to the base and in the
            // root lookup below, or neither finds anything.
            nsManager.AddNamespace("d", "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties");
            nsManager.AddNamespace("vt", "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes");
        }
        #endregion

        #region Implementation

        protected override bool CreateNewPropertyNode(XmlDocument xDoc, FileProperty fileProperty)
        {
            string propNameToBeSearched;
            if (!base.GetKnownPropertySearchString(fileProperty, out propNameToBeSearched))
            {
                return false;
            }

            //Get the proper types.properties node
            var properties = xDoc.SelectSingleNode("//d:Properties", this.nsManager);
            // If app.xml has no Properties root, no node is created and the call returns false.
            if (properties != null)
            {
                //Pick up a primary namespace
                var namespaceURI = properties.GetNamespaceOfPrefix(string.Empty);

                //Create new node
                XmlNode newNode = xDoc.CreateElement(propNameToBeSearched, namespaceURI);

                string dataType;
                string value;

                base.GetDataTypeAndValue(fileProperty, out dataType, out value);

                // The new node is appended only if its value could be set; otherwise it stays
                // detached and the caller gets false.
                if (this.SetPropertyValue(newNode, value))
                {
                    //Finally, append it ot the propertyNodes.
                    properties.AppendChild(newNode);
                    return true;

                }
            }

            return false;
        }

        #endregion
    }
}
