namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IFileComplianceInformation
{
    FileComplianceStatus ComplianceStatus { get; }
}
