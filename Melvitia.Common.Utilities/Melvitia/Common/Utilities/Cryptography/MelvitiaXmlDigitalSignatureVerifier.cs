using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using Melvitia.Common.Utilities.Resource;

namespace Melvitia.Common.Utilities.Cryptography;

/// <summary>
/// Accepts XML content only when it carries an enveloped XML digital signature that verifies
/// against the given RSA public key (in the RSAKeyValue XML form).
/// </summary>
public class MelvitiaXmlDigitalSignatureVerifier : IFileContentValidator
{
    private readonly string _publicKeyXml;

    public MelvitiaXmlDigitalSignatureVerifier(string publicKeyXml)
    {
        _publicKeyXml = publicKeyXml ?? throw new ArgumentNullException(nameof(publicKeyXml));
    }

    public bool IsValidFileContent(string fileContent)
    {
        if (string.IsNullOrEmpty(fileContent))
        {
            return false;
        }

        try
        {
            var document = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
            document.LoadXml(fileContent);
            var signatures = document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            if (signatures.Count != 1)
            {
                return false;
            }

            var signedXml = new SignedXml(document);
            signedXml.LoadXml((XmlElement)signatures[0]!);
            using var rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(_publicKeyXml);
            return signedXml.CheckSignature(rsa);
        }
        catch (Exception ex) when (ex is XmlException || ex is CryptographicException)
        {
            return false;
        }
    }
}
