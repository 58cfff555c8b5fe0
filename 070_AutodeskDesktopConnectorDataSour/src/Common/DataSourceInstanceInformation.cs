using System;

namespace Autodesk.DesktopConnector.DataSources.API.Common
{
    /// <summary>
    /// Describes the calling data source and formats it as a request ID. "U" stands in for any
    /// blank field.
    /// </summary>
    internal class DataSourceInstanceInformation
    {
        #region Privates

        private string _AsRequestIdFormat = null;

        #endregion
        #region Constructor

        /// <summary>
        /// Create a default object for unknown.
        /// </summary>
        public DataSourceInstanceInformation()
        {
            this.DataSourceType = Type.Factory;
            this.Name = "U";
            this.VersionNumber = "U";
            this.ApiVersionNumber = "U";
        }

        /// <summary>
        /// Sets up the instance information
        /// </summary>
        /// <param name="dsType">Type of the instance (Factory, Bridge, Connector)</param>
        /// <param name="name">Name of the Datasource</param>
        /// <param name="versionNumber">version header of the datasource or bridge</param>
        /// <param name="apiVersionNumber">version header of the dscapi client library</param>
        public DataSourceInstanceInformation(Type dsType, string name, string versionNumber, string apiVersionNumber)
        {
            this.DataSourceType = dsType;
            this.Name = string.IsNullOrWhiteSpace(name) ? "U" : name;
            this.VersionNumber = string.IsNullOrWhiteSpace(versionNumber) ? "U" : versionNumber;
            this.ApiVersionNumber = string.IsNullOrWhiteSpace(apiVersionNumber) ? "U" : apiVersionNumber;
        }

        #endregion
        #region Properties

        /// <summary>
        /// The type of the instance.
        /// </summary>
        public Type DataSourceType { get; private set; }

        /// <summary>
        /// The provider name as reported by the instance.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The provider version number as reported by the instance.
        /// </summary>
        public string VersionNumber { get; private set; }

        /// <summary>
        /// The DataSource api version number as reported by the instance.
        /// </summary>
        public string ApiVersionNumber { get; private set; }

        /// <summary>
        /// The RequestId to send off to the server for logging.
        /// </summary>
        public string RequestId
        {
            get
            {
                // The value is cached on first read. Properties have private setters, so the cache
                // cannot go stale from outside.
                if(_AsRequestIdFormat == null)
                {
                    _AsRequestIdFormat = string.Empty;
                    // When the name is unknown, the request ID stays empty rather than carrying
                    // "U" values.
                    if (this.Name != "U")
                    {
                        // Must comply with X-Client-Token
                        string typeAsString = GetEnumDescription(this.DataSourceType);
                        string typeName = ExecutionContext.ConvertToValidRequestIdString(this.Name);
                        string versionNameConverted = ExecutionContext.ConvertToValidRequestIdString(this.VersionNumber);
                        string apiVersionNameConverted = ExecutionContext.ConvertToValidRequestIdString(this.ApiVersionNumber);;
                        // Example: Connector, name "Box", version "1.2", API "3.4" produce
                        // "DT-C_DN-Box_DV-1.2_DA-3.4", provided ConvertToValidRequestIdString
                        // leaves those strings unchanged.
                        _AsRequestIdFormat = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                            "DT-{0}_DN-{1}_DV-{2}_DA-{3}", typeAsString, typeName, versionNameConverted, apiVersionNameConverted);
                    }
                }

                return _AsRequestIdFormat;
            }
        }

        /// <summary>
        /// Returns null when the value has no Description attribute, which would leave the DT- part
        /// empty.
        /// </summary>
        static string GetEnumDescription(System.Enum value)
        {
            System.ComponentModel.DescriptionAttribute[] attributes =
                (System.ComponentModel.DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(
                typeof(System.ComponentModel.DescriptionAttribute),false);

            if(attributes != null && attributes.Length > 0)
            {
                return attributes[0].Description;
            }
            return null;
        }
        #endregion

        #region Inner Classes

        /// <summary>
        /// The type of application being targetted.
        /// </summary>
        public enum Type
        {
            [System.ComponentModel.DescriptionAttribute("F")]
            Factory,
            [System.ComponentModel.DescriptionAttribute("B")]
            Bridge,
            [System.ComponentModel.DescriptionAttribute("C")]
            Connector
        }

        #endregion
    }
}
