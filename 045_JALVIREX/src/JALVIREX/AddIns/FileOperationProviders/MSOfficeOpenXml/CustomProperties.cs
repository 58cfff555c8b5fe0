using System.IO.Packaging;
using System.Xml;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.AddIns.FileOperationProviders.MSOfficeOpenXml
{
    /// <summary>
    /// Section for docProps/custom.xml; each property is a d:property element keyed by its name
    /// attribute, with a single vt-typed child holding the value.
    /// </summary>
    internal sealed class CustomProperties : PropertySection
    {
        private const string customPropertiesRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties";
        private const string customPropertiesSchema = "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties";
        private const string customVTypesSchema = "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes";

        #region ctor

        public CustomProperties(ILogging logging)
            : base("/docProps/custom.xml", "//d:Properties/d:property[@name='{0}']", logging)
        {
            nsManager.AddNamespace("d", customPropertiesSchema);
            nsManager.AddNamespace("vt", customVTypesSchema);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The value sits in the typed child such as vt:lpwstr, not in the property element itself.
        /// </summary>
        protected override XmlNode GetValueNode(XmlNode xNode)
        {
            return xNode.FirstChild;
        }

        /// <summary>
        /// Any name may be added here, unlike core and extended properties, which are limited to
        /// known names.
        /// </summary>
        protected override bool CanAddNewProperty(FileProperty fileProperty)
        {
            return true;
        }

        /// <summary>
        /// Called when the package has no custom part: the package relationship and the part must
        /// both exist or Office will not find the properties.
        /// </summary>
        protected override PackagePart CreatePackage(Package filePackage, XmlDocument xDoc)
        {
            //No content found, need to setup the structures
            var mainPart = new System.Uri(SectionName, System.UriKind.Relative);
            filePackage.CreateRelationship(mainPart, TargetMode.Internal, customPropertiesRelationshipType);
            var retVal = filePackage.CreatePart(mainPart, "application/vnd.openxmlformats-officedocument.custom-properties+xml");

            //Setting up structure
            var properties = xDoc.CreateElement("Properties", customPropertiesSchema);
            //Add the custom vt namespace
            properties.Attributes.Append(xDoc.CreateAttribute("xmlns:vt"));
            properties.Attributes["xmlns:vt"].Value = customVTypesSchema;
            xDoc.AppendChild(properties);
            return retVal;
        }

        protected override bool CreateNewPropertyNode(XmlDocument xDoc, FileProperty fileProperty)
        {
            //Get the proper properties node
            var properties = xDoc.SelectSingleNode("//d:Properties", this.nsManager);
            if (properties != null)
            {
                //Pick up a primary namespace
                var namespaceURI = properties.GetNamespaceOfPrefix(string.Empty);
                var vtNamespaceURI = properties.GetNamespaceOfPrefix("vt");

                //Create new node
                XmlNode newCustomProperty = xDoc.CreateElement("property", namespaceURI);

                //Add the name, fmtid, and pid elements.
                newCustomProperty.Attributes.Append(xDoc.CreateAttribute("name"));
                newCustomProperty.Attributes["name"].Value = fileProperty.PropId;
                newCustomProperty.Attributes.Append(xDoc.CreateAttribute("fmtid"));
                newCustomProperty.Attributes["fmtid"].Value = fileProperty.PropSetId;
                newCustomProperty.Attributes.Append(xDoc.CreateAttribute("pid"));

                //Pid is a unique identifier for property and must be 2 or greater, lets get the last pid from the list and properly
                //increment it based on the last available key id.
                var pidValue = "2";

                // The new pid is the last child's pid plus one, e.g. last pid 7 gives 8; with no
                // children the value stays "2". This relies on the last property having the
                // highest pid.
                if (properties.HasChildNodes)
                {
                    var lastChildNode = properties.LastChild;
                    if (lastChildNode != null)
                    {
                        //Get the pid value
                        XmlAttribute PidAttribute = lastChildNode.Attributes["pid"];
                        if (PidAttribute != null)
                        {
                            pidValue = PidAttribute.Value;
                            int pidOfLastProperty = 0;
                            // A pid that fails to parse is copied unchanged, which would duplicate
                            // it.
                            if (int.TryParse(pidValue, out pidOfLastProperty))
                            {
                                //Increment the value
                                pidOfLastProperty = pidOfLastProperty + 1;
                                //Pickup the newvalue
                                pidValue = System.Convert.ToString(pidOfLastProperty);
                            }
                        }
                    }
                }

                newCustomProperty.Attributes["pid"].Value = pidValue;

                string dataType;
                string value;

                base.GetDataTypeAndValue(fileProperty, out dataType, out value);

                //We need to append the property to appropriate node i.e. based on the data type.
                var newPropertyDatatypeChild = xDoc.CreateElement(dataType, vtNamespaceURI);
                newCustomProperty.AppendChild(newPropertyDatatypeChild);

                // The value is set through the property element; GetValueNode redirects it to the
                // typed child created above.
                if (this.SetPropertyValue(newCustomProperty, value))
                {
                    //Finally, append it to the Property node.
                    properties.AppendChild(newCustomProperty);
                    return true;
                }

            }

            return false;
        }
        #endregion
    }
}
