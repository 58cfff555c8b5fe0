using System;

namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>Whether a file's name complies with its folder's naming standard. Equal when the status is.</summary>
public sealed class FileComplianceInformation : IFileComplianceInformation, IItemAttribute, IEquatable<FileComplianceInformation>
{
    public FileComplianceInformation(FileComplianceStatus complianceStatus)
    {
        ComplianceStatus = complianceStatus;
    }

    public FileComplianceStatus ComplianceStatus { get; }

    public static FileComplianceInformation UnknownCompliance() => new FileComplianceInformation(FileComplianceStatus.Unknown);

    public static FileComplianceInformation NoCompliance() => new FileComplianceInformation(FileComplianceStatus.None);

    public static FileComplianceInformation NonConformingCompliance() => new FileComplianceInformation(FileComplianceStatus.NonCompliant);

    public bool Equals(FileComplianceInformation? other) => other != null && ComplianceStatus == other.ComplianceStatus;

    public override bool Equals(object? obj) => Equals(obj as FileComplianceInformation);

    public override int GetHashCode() => (int)ComplianceStatus;

    public override string ToString() => ComplianceStatus.ToString();
}
