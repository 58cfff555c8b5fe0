/*
 * Writes the core properties in core.xml through the shared PropertySection logic. The XPath
 * pattern has no prefix before {0}, so each known property name must carry its own prefix.
 * CreateNewPropertyNode finds that prefix's namespace in the namespace manager and creates the
 * element in that namespace under the root coreProperties element.
 */
using System;
using System.Xml;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.AddIns.FileOperationProviders.MSOfficeOpenXml
{
    internal sealed class CoreProperties : PropertySection
    {
        #region ctor
        public CoreProperties(ILogging logging)
            : base("/docProps/core.xml", "//cp:coreProperties/{0}", logging)
        {
            //Setting up namespace manager
            this.nsManager.AddNamespace("cp", "http://schemas.openxmlformats.org/package/2006/metadata/core-properties");
            this.nsManager.AddNamespace("dc", "http://purl.org/dc/elements/1.1/");
            // Only cp, dc and dcterms resolve here, so a new property can be created only in one
            // of these three namespaces.
            this.nsManager.AddNamespace("dcterms", "http://purl.org/dc/terms/");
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
            var propertiesNode = xDoc.SelectSingleNode("//cp:coreProperties", this.nsManager);
            if (propertiesNode != null)
            {
                // For a name such as dc:title the split gives two parts, so the prefix is dc; a
                // name without a colon gives one part, the prefix stays empty, and the method
                // returns false.
                var schemaMatch = propNameToBeSearched.Split(new char[] { ':' });
                var schemaPrefix = string.Empty;
                if (schemaMatch.Length > 1)
                {
                    schemaPrefix = schemaMatch[0];
                }
                if (!string.IsNullOrEmpty(schemaPrefix))
                {
                    var schemaOfNS = this.nsManager.LookupNamespace(schemaPrefix);
                    // A prefix not registered above resolves to nothing, so no node is created and
                    // the method returns false.
                    if (!string.IsNullOrEmpty(schemaOfNS))
                    {
                        //Create new node
                        XmlNode newNode = xDoc.CreateElement(propNameToBeSearched, schemaOfNS);
                        string dataType;
                        string value;
                        base.GetDataTypeAndValue(fileProperty, out dataType, out value);

                        if (this.SetPropertyValue(newNode, value))
                        {
                            //Finally, append it ot the propertyNodes.
                            propertiesNode.AppendChild(newNode);
                            return true;
                        }

                    }
                }
            }

            return false;
        }

        #endregion
    }
}
