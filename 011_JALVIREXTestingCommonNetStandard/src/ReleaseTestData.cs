/*
 * Supplies release-year rows for data-driven tests, each a one-element object array holding a
 * version string. The rows are built once, on first use, from the first Releases.xml found, or
 * else from a built-in list of 2014 to 2026, and both public accessors read that one shared list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace JALVIREX.Testing.Common.NetStandard;

/// <summary>
/// Provides release (year) test data.
/// Reads from Releases.xml in the running directory; falls back to a hardcoded list.
/// </summary>
public static class ReleaseTestData
{
    /// <summary>
    /// Lazy runs the loader at most once across threads, and a load that throws is cached and
    /// rethrown on every later access.
    /// </summary>
    private static readonly Lazy<List<object[]>> CachedReleases = new(LoadReleasesFromXml);

    /// <summary>Returns all release versions as: [version].</summary>
    public static IEnumerable<object[]> GetReleases() => CachedReleases.Value;

    /// <summary>Returns just the version strings.</summary>
    public static IEnumerable<string> GetReleaseVersions() =>
        CachedReleases.Value.Select(r => (string)r[0]);

    private static List<object[]> LoadReleasesFromXml()
    {
        var searchPaths = new[]
        {
            Path.Combine(AppContext.BaseDirectory, "Releases.xml"),
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Releases.xml"),
            Path.Combine(Environment.CurrentDirectory, "Releases.xml"),
        };

        // Paths are tried in order and the first existing file wins, even if it holds no rows.
        foreach (var xmlPath in searchPaths)
        {
            if (File.Exists(xmlPath))
                return LoadFromFile(xmlPath);
        }

        return GetFallbackReleases();
    }

    /// <summary>
    /// Each Release element at any depth becomes one row of its text, so a file without them gives
    /// an empty list, not the fallback.
    /// </summary>
    private static List<object[]> LoadFromFile(string xmlPath) =>
        XDocument.Load(xmlPath).Descendants("Release")
            .Select(e => new object[] { e.Value })
            .ToList();

    private static List<object[]> GetFallbackReleases() =>
        new()
        {
            new object[]{"2014"}, new object[]{"2015"}, new object[]{"2016"},
            new object[]{"2017"}, new object[]{"2018"}, new object[]{"2019"},
            new object[]{"2020"}, new object[]{"2021"}, new object[]{"2022"},
            new object[]{"2023"}, new object[]{"2024"}, new object[]{"2025"},
            new object[]{"2026"},
        };
}
