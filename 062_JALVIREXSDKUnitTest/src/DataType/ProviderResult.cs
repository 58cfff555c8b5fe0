using System;
using System.Xml.Serialization;

namespace JALVIREX.SDK.UnitTest.DataType
{
    /// <summary>
    /// ResultProperties holds class wrappers, so copies of this struct share its elements.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "ProviderResult")]
    public struct ProviderResult
    {
        /// <summary>
        /// Returns exception message described while processing provider operation.
        /// </summary>
        [XmlElement("Exception")]
        public string Exception;
        
        /// <summary>
        /// Returns the name of the provider which the result is belongs to.
        /// </summary>
        [XmlElement("ProviderName")]
        public string ProviderName;
        
        /// <summary>
        /// Returns provider specific result properties.
        /// </summary>
        [XmlElement("ResultProperties")]
        public ProviderPropertyResult[] ResultProperties;

        /// <summary>
        /// Arguments are stored as given, with no checks.
        /// </summary>
        public ProviderResult(string exception, string providerName, ProviderPropertyResult[] resultProperties)
        {
            Exception = exception;
            ProviderName = providerName;
            ResultProperties = resultProperties;
        }
    }
}
