namespace Melvitia.Common.Contracts.FileSystem.Common;

public enum FileComplianceStatus
{
    Unknown,
    None,
    NonCompliant,
    NotApplicable,
    NotSupported,
}
