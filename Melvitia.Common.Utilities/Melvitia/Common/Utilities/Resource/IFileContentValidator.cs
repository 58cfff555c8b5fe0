namespace Melvitia.Common.Utilities.Resource;

/// <summary>Decides whether downloaded file content may be used.</summary>
public interface IFileContentValidator
{
    bool IsValidFileContent(string fileContent);
}
