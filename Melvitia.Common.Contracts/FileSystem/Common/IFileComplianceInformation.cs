namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IFileComplianceInformation : IItemAttribute
{
    FileComplianceStatus ComplianceStatus { get; }
}
