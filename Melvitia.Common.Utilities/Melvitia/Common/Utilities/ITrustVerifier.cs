namespace Melvitia.Common.Utilities;

public interface ITrustVerifier
{
    /// <summary>True when the file carries a valid embedded signature.</summary>
    bool VerifyEmbeddedSignature(string fileName);
}
