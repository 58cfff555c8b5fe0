namespace Melvitia.Applications.Tray.ApplicationMonitor.Models
{
    using System;
    using System.IO;
    using System.Text;
    using System.Xml.Serialization;
    using Autodesk.Common.IO;
    using Autodesk.Extensions;
    using Melvitia.Applications.Tray.ApplicationMonitor.Configuration.Serialization;
    using Melvitia.Common.Utilities.Cryptography;
    using Melvitia.Common.Utilities.IO;
    using Melvitia.Common.Utilities.Resource;

    /// <summary>
    /// Checks to see if the retrieved file is a valid file based on our
    /// publicly published public certificate.
    /// </summary>
    internal class ApplicationSourcesVerifier : IFileContentValidator
    {
        /// <summary>
        /// Verifies the public digital signature provided by Cloud Developer Exchange (CDX) team
        /// </summary>
        private readonly MelvitiaXmlDigitalSignatureVerifier signatureVerifier;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationSourcesVerifier"/> class.
        /// </summary>
        public ApplicationSourcesVerifier()
        {
            this.signatureVerifier = new MelvitiaXmlDigitalSignatureVerifier(Resources.CDXPublicKey);
        }

        /// <inheritdoc />
        public bool IsValidFileContent(string fileContent)
        {
            Check.IsNotNullOrWhitespace(fileContent, nameof(fileContent));
            // Signature is checked first; unsigned or tampered content is rejected before any
            // parsing.
            if (!this.signatureVerifier.IsValidFileContent(fileContent))
            {
                return false;
            }

            // Deserializing confirms the signed content also fits the schema that Load will use
            // later.
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Melvitia.Applications.Tray.ApplicationMonitor.Configuration.Serialization.ApplicationSources));
                _ = (Melvitia.Applications.Tray.ApplicationMonitor.Configuration.Serialization.ApplicationSources)serializer.Deserialize(new MemoryStream(Encoding.UTF8.GetBytes(fileContent)));
            }
            catch (InvalidOperationException)
            {
                // XmlSerializer wraps parse errors in InvalidOperationException, so malformed XML
                // is reported as invalid rather than thrown.
                return false;
            }

            return true;
        }
    }
}
