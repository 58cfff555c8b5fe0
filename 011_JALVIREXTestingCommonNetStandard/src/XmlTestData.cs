using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace JALVIREX.Testing.Common.NetStandard;

/// <summary>
/// Provides XML-based test data sources.
/// </summary>
public static class XmlTestData
{
    /// <summary>
    /// The cached lists and arrays are shared by every caller, so a test that changes a row changes
    /// it for all later tests in the process.
    /// </summary>
    private static readonly ConcurrentDictionary<string, List<object[]>> Cache =
        new ConcurrentDictionary<string, List<object[]>>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Generic XML test data loader.
    /// </summary>
    /// <param name="xmlFileName">XML file name (relative to the running directory).</param>
    /// <param name="columnNames">Node names to read from each &lt;Row&gt; element, in order.</param>
    public static IEnumerable<object[]> GetTestData(string xmlFileName, params string[] columnNames)
    {
        // An empty column list would produce zero-length rows, so it is rejected before anything
        // is cached.
        if (columnNames == null || columnNames.Length == 0)
            throw new ArgumentException("At least one column name must be specified", nameof(columnNames));

        // The key joins the file name and the columns with "|", so asking for the same file with
        // other columns loads it again. Because of the comparer, a file name that differs only in
        // case maps to the same entry.
        var cacheKey = $"{xmlFileName}|{string.Join("|", columnNames)}";
        // GetOrAdd may run the loader more than once when threads race on a new key, but only one
        // list is stored and every caller gets that same instance. A failed load is not cached, so
        // the next call retries and throws again.
        return Cache.GetOrAdd(cacheKey, _ => LoadFromXml(xmlFileName, columnNames));
    }

    private static List<object[]> LoadFromXml(string xmlFileName, string[] columnNames)
    {
        var filePath = FindXmlFile(xmlFileName);
        // Throwing here means nothing is cached, so a file added later is picked up on the next
        // call.
        if (filePath == null)
            throw new FileNotFoundException($"Test data XML file not found: {xmlFileName}. Searched in: {AppContext.BaseDirectory}");

        var doc = XDocument.Load(filePath);
        // A missing child element becomes an empty string instead of null, so every row has
        // exactly one value per requested column, in the requested order. Descendants also matches
        // Row elements at any depth.
        return doc.Descendants("Row")
            .Select(row => columnNames.Select(col => (object)(row.Element(col)?.Value ?? string.Empty)).ToArray())
            .ToList();
    }

    /// <summary>
    /// The paths are tried in order and the first existing file wins. Under .NET Framework the
    /// first two bases are normally the same, and the working directory is used only when both
    /// miss. Returns null when none exist.
    /// </summary>
    private static string? FindXmlFile(string xmlFileName) =>
        new[]
        {
            Path.Combine(AppContext.BaseDirectory, xmlFileName),
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, xmlFileName),
            Path.Combine(Environment.CurrentDirectory, xmlFileName),
        }.FirstOrDefault(File.Exists);

    // ── IFilter ───────────────────────────────────────────────────────────────

    /// <summary>Returns test files for IFilter tests. Columns: File.</summary>
    public static IEnumerable<object[]> GetIFilterTestFiles() =>
        GetTestData("IFilter\\IFilterTestFiles.xml", "File");

    /// <summary>Returns test video files for IFilter tests. Columns: File.</summary>
    public static IEnumerable<object[]> GetIFilterTestVideoFiles() =>
        GetTestData("IFilter\\IFilterTestVideoFile.xml", "File");

    /// <summary>Returns test files for IFilter basic-property tests. Columns: File.</summary>
    public static IEnumerable<object[]> GetIFilterBasicPropTestFiles() =>
        GetTestData("IFilter\\IFilterBasicPropTestFiles.xml", "File");

    /// <summary>Returns files and exception configs for IFilter exception tests. Columns: File, Provider.</summary>
    public static IEnumerable<object[]> GetIFilterGetPropWithExceptionTestFiles() =>
        GetTestData("IFilter\\IFilterGetPropWithExceptionTestFiles.xml", "File", "Provider");

    /// <summary>Returns per-format extended property configs for IFilter. Columns: File, ID.</summary>
    public static IEnumerable<object[]> GetIFilterFilePropConfigs() =>
        GetTestData("IFilter\\FilePropConfigs.xml", "File", "ID");

    // ── MSOffice ──────────────────────────────────────────────────────────────

    /// <summary>Returns MSOffice binary format test files. Columns: File.</summary>
    public static IEnumerable<object[]> GetMSOfficeTestFiles() =>
        GetTestData("MSOffice\\MSOfficeTestFiles.xml", "File");

    /// <summary>Returns MSOffice extended property configs. Columns: File, ID.</summary>
    public static IEnumerable<object[]> GetMSOfficeFilePropConfigs() =>
        GetTestData("MSOffice\\FilePropConfigs.xml", "File", "ID");

    /// <summary>Returns MSOffice OpenXML format test files. Columns: File, ID.</summary>
    public static IEnumerable<object[]> GetMSOfficeOpenXMLTestFiles() =>
        GetTestData("MSOfficeOpenXML\\MSOfficeOpenXMLTestFiles.xml", "File", "ID");

    // ── Sample ────────────────────────────────────────────────────────────────

    /// <summary>Returns Sample format extended property configs. Columns: File, ID.</summary>
    public static IEnumerable<object[]> GetSampleFilePropConfigs() =>
        GetTestData("Sample\\FilePropConfigs.xml", "File", "ID");

    // ── HTML ──────────────────────────────────────────────────────────────────

    /// <summary>Returns HTML format extended property configs. Columns: File, ID.</summary>
    public static IEnumerable<object[]> GetHtmlFilePropConfigs() =>
        GetTestData("HTML\\FilePropConfigs.xml", "File", "ID");

    // ── AutoCAD ───────────────────────────────────────────────────────────────

    /// <summary>Returns test files for the AutoCAD GetFileProp tests. Columns: File, Desc.</summary>
    public static IEnumerable<object[]> GetAutoCADGetFilePropTestFiles() =>
        GetTestData("ACAD\\AutoCAD_GetFileProp_TestFiles.xml", "File", "Desc");

    /// <summary>Returns test files for the AutoCAD UpdateFileProp tests. Columns: File, Desc.</summary>
    public static IEnumerable<object[]> GetAutoCADUpdateFilePropTestFiles() =>
        GetTestData("ACAD\\AutoCAD_UpdateFileProp_TestFiles.xml", "File", "Desc");
}
