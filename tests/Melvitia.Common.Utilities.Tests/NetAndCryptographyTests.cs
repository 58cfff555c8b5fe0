using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using Melvitia.Common.Utilities.Cryptography;
using Melvitia.Common.Utilities.FileSystemMonitor.Configuration;
using Melvitia.Common.Utilities.Help;
using Melvitia.Common.Utilities.IO;
using Melvitia.Common.Utilities.Net;
using Melvitia.Common.Utilities.Reset.Utils;
using Melvitia.Common.Utilities.Resource;
using Xunit;

namespace Melvitia.Common.Utilities.Tests;

public sealed class NetAndCryptographyTests : IDisposable
{
    private readonly string _root = Path.Combine(Path.GetTempPath(), "mcu-net-" + Guid.NewGuid().ToString("N"));

    public NetAndCryptographyTests() => Directory.CreateDirectory(_root);

    public void Dispose() => FolderOperations.DeleteFolder(_root);

    private static string Sign(string xml, RSA key)
    {
        var document = new XmlDocument { PreserveWhitespace = true };
        document.LoadXml(xml);
        var signed = new SignedXml(document) { SigningKey = key };
        var reference = new Reference(string.Empty);
        reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
        signed.AddReference(reference);
        signed.ComputeSignature();
        document.DocumentElement!.AppendChild(document.ImportNode(signed.GetXml(), true));
        return document.OuterXml;
    }

    [Fact]
    public void SignatureVerifier_AcceptsOnlyContentSignedWithTheKey()
    {
        using var key = new RSACryptoServiceProvider(2048);
        var verifier = new MelvitiaXmlDigitalSignatureVerifier(key.ToXmlString(false));
        var signed = Sign("<Rules><Rule Name=\"a\" /></Rules>", key);

        Assert.True(verifier.IsValidFileContent(signed));
        Assert.False(verifier.IsValidFileContent(signed.Replace("Name=\"a\"", "Name=\"b\"")));
        Assert.False(verifier.IsValidFileContent("<Rules />"));
    }

    private sealed class AcceptAll : IFileContentValidator
    {
        public bool IsValidFileContent(string fileContent) => fileContent.StartsWith("<", StringComparison.Ordinal);
    }

    [Fact]
    public void ChangeNotifier_DeliversDownloadsAndFallsBackToTheCachedCopy()
    {
        var source = Path.Combine(_root, "Rules.xml");
        File.WriteAllText(source, "<v1 />");
        var notifier = new PublicFileChangeNotifier(new Uri(source), new ProxyWrapper(5, "Test", "prompt"), new AcceptAll());
        notifier.ConfigureFallbackCache(new Autodesk.Common.IO.FolderPath(Path.Combine(_root, "cache")), new Autodesk.Common.IO.FilePath(Path.Combine(_root, "installed.xml")));
        DownloadCompleteEventArgs? last = null;
        notifier.DownloadComplete += (s, e) => last = e;

        notifier.DownloadUpdateNow();
        Assert.Equal(FileContentSource.Download, last!.FileContentSource);
        Assert.True(last.HasChanged);

        notifier.DownloadUpdateNow();
        Assert.False(last.HasChanged);

        File.WriteAllText(source, "not xml");
        notifier.DownloadUpdateNow();
        Assert.Equal(DownloadFileResult.SignatureValidationFailed, last.Result);
        Assert.Equal(FileContentSource.FallbackCache, last.FileContentSource);
        Assert.Equal("<v1 />", last.FileContents);
    }

    [Fact]
    public void FileSystemMonitorConfigValidator_ReadsTheConfigurationShape()
    {
        var validator = new FileSystemMonitorConfigValidator();
        Assert.True(validator.IsValidFileContent("<FileSystemMonitorConfig><Processes><Exclude><ProcessConfig Name=\"a.exe\" /></Exclude></Processes></FileSystemMonitorConfig>"));
        Assert.False(validator.IsValidFileContent("<FileSystemMonitorConfig><Processes><Exclude><ProcessConfig /></Exclude></Processes></FileSystemMonitorConfig>"));
        Assert.False(validator.IsValidFileContent("<Other />"));
    }

    [Fact]
    public void HelpLink_CarriesTheLanguage()
    {
        var french = new CultureInfo("fr-FR");
        Assert.Equal("https://h.example/x?lang=fr-FR", HelpLinks.GetLocalizedHelpLink("https://h.example/x", french));
        Assert.Equal("https://h.example/FRA/x", HelpLinks.GetLocalizedHelpLink("https://h.example/{0}/x", french));
    }

    [Fact]
    public void SubfolderDepth_CountsFoldersBelowTheRoot()
    {
        Assert.Equal(2, PathUtilities.CalculateSubfolderDepth(@"C:\DC\Project", @"C:\DC\project\a\b"));
        Assert.Equal(0, PathUtilities.CalculateSubfolderDepth(@"C:\DC", @"C:\DC\"));
        Assert.Equal(-1, PathUtilities.CalculateSubfolderDepth(@"C:\DC\P", @"C:\Other"));
    }
}
