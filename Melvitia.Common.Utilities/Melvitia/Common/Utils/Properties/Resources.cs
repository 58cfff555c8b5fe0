namespace Melvitia.Common.Utils.Properties;

/// <summary>Texts shared by the product's programs.</summary>
public static class Resources
{
    public static string FileSizeKilobyte => "KB";

    public static string FileSizeMegabyte => "MB";

    public static string FileSizeGigabyte => "GB";
}
