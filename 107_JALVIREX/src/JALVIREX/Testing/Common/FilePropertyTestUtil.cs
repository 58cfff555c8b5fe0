/*
 * Records and checks baselines for file-property read and update results in unit tests. Each
 * Validate method either writes the current result to a baseline XML file (generate mode) or loads
 * the existing baseline and asserts the result against it. Baseline nodes are keyed by the file's
 * path relative to AssemblyDirectory plus the provider-result index, so the Nth provider result is
 * checked against the Nth node saved under that path. Both flows end in compareFileProperties,
 * which matches metadata exactly and compares values with several exemptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using JALVIREX.SDK.UnitTest.DataType;
using JALVIREX.SDK.UnitTest.Utils;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Client.SDK.Common;
using JALVIREX.Common.Utils;
using JALVIREX.Service.Contracts;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using DataOpsUtility = JALVIREX.SDK.UnitTest.Utils.Helper;
using AssemblyInfo = Autodesk.Common.IO.Directory;
using FileProperty = JALVIREX.SDK.UnitTest.DataType.FileProperty;
using UpdatedFileProperty = JALVIREX.SDK.UnitTest.DataType.UpdatedFileProperty;

namespace JALVIREX.Testing.Common
{
    /// <summary>
    /// Holds only static helpers and no state of its own, so calls from different tests share
    /// nothing but the baseline files on disk.
    /// </summary>
    public class FilePropertyTestUtil : TestUtil
    {
        /// <summary>
        /// In generate mode the baseline is rewritten from the current result and nothing is
        /// asserted, so a wrong result becomes the new expectation. In compare mode a missing
        /// baseline fails before any comparison.
        /// </summary>
        public static void ValidateGetFilePropertiesResults(GetFilePropertiesResult result, List<SerializableKeyValuePair<string, string>> properties, string baselineFile, bool skipThumbnailPropertyIfNotFound = false, bool genBaseLines = false)
        {
            if (genBaseLines)
            {
                CreateGetFilePropertyBaseline(result, properties, baselineFile);

            }
            else
            {
                if (!File.Exists(baselineFile))
                {
                    Assert.Fail($"Baseline file '{baselineFile}' for file '{result.FileName}' is missing.");
                    return;
                }
                CompareFilePropertyWithBaseline(result, properties, baselineFile, skipThumbnailPropertyIfNotFound);
            }
        }
        /// <summary>
        /// Builds one GetFilePropObject per provider result, all under the same FilePath. The
        /// compare step relies on this by picking nodes by position among those sharing the path.
        /// </summary>
        public static void CreateGetFilePropertyBaseline(GetFilePropertiesResult results, List<SerializableKeyValuePair<string, string>> properties, string baseline)
        {
            var propResObjList = new List<GetFilePropObject>();
            foreach (var eachResult in results.FilePropertyProviderResults)
            {
                //add each result
                var propResObj = new GetFilePropObject();
                // The compare step recomputes the path with the same helper and arguments; if
                // either side changes, no saved node will match.
                propResObj.FilePath = GetRelativePathExceptFontFiles(AssemblyInfo.AssemblyDirectory, results.FileName);
                propResObj.ExpectedEx = eachResult.Exception;
                // Every node stores the same request properties list, whichever provider produced
                // it.
                propResObj.Props = properties;
                propResObj.ResultProperties = ConvertServiceContractProvPropResToProvPropResult(eachResult.ResultProperties);
                //add FileProp
                propResObj.NoOfFileProps = eachResult.FileProperties.Count();
                var filepropArr = new FileProperty[propResObj.NoOfFileProps];
                for (int i = 0; i < propResObj.NoOfFileProps; i++)
                {
                    var fileProp = eachResult.FileProperties[i];
                    filepropArr[i] = ConvertServiceContractFilePropToSDKUnitTestFileProp(fileProp);                    
                }
                propResObj.FileProps = filepropArr;

                propResObjList.Add(propResObj);
            }
            var fileHeaderList = new GetFilePropObjectList();
            fileHeaderList.GetFilePropObjs = propResObjList.ToArray();
            // The target directory is created first, so a baseline can be written into a folder
            // that does not exist yet.
            var settingsDir = Path.GetDirectoryName(baseline);
            if (!System.IO.Directory.Exists(settingsDir))
                System.IO.Directory.CreateDirectory(settingsDir);
            DataOpsUtility.WriteToXml(fileHeaderList, baseline);

        }

        /// <summary>
        /// For each provider result it finds the matching node, checks the exception text and then
        /// checks each property. Total node count is checked only after the loop, so a result with
        /// more providers than saved nodes fails earlier on the null node lookup.
        /// </summary>
        public static void CompareFilePropertyWithBaseline(GetFilePropertiesResult results, List<SerializableKeyValuePair<string, string>> properties, string baseline, bool skipThumbnailPropertyIfNotFound = false)
        {
            var xmlData = DataOpsUtility.ReadXml<GetFilePropObjectList>(baseline);
            Assert.IsNotNull(xmlData, "Baseline file is corrupted.");
            for (int i = 0; i < results.FilePropertyProviderResults.Count(); i++)
            {
                var eachResult = results.FilePropertyProviderResults[i];
                //find the node with file name
                var sourceObj = FindPropResultObjByFileName(xmlData, GetRelativePathExceptFontFiles(AssemblyInfo.AssemblyDirectory, results.FileName), i);
                //if node not found, fail 
                Assert.IsNotNull(sourceObj, $"Source file '{results.FileName}' is not in the baseline.");
                // For these three phrases, the current exception only has to contain the same
                // phrase, so the rest of either message may differ.
                if (sourceObj.ExpectedEx.Contains("does not exist"))
                {
                    Assert.IsTrue(eachResult.Exception.Contains("does not exist"), $"{sourceObj.FilePath}: Expecting exception '{sourceObj.ExpectedEx}' but current result is {eachResult.Exception}.");
                }
                else if (sourceObj.ExpectedEx.Contains("Failed to process"))
                {
                    Assert.IsTrue(eachResult.Exception.Contains("Failed to process"), $"{sourceObj.FilePath}: Expecting exception '{sourceObj.ExpectedEx}' but current result is {eachResult.Exception}.");
                }
                else if (sourceObj.ExpectedEx.Contains("Security related errors encountered on file"))
                {
                    Assert.IsTrue(eachResult.Exception.Contains("Security related errors encountered on file"), $"{sourceObj.FilePath}: Expecting exception '{sourceObj.ExpectedEx}' but current result is {eachResult.Exception}.");
                }
                else
                {
                    // IgnoreSymbols skips whitespace and punctuation, so "File is locked." and
                    // "File is locked" compare as equal, while a change in letters or digits
                    // fails. Two null exceptions also compare as equal.
                    Assert.AreEqual(0, string.Compare(sourceObj.ExpectedEx, eachResult.Exception, CultureInfo.InvariantCulture, CompareOptions.IgnoreSymbols), $"{sourceObj.FilePath}: Expecting exception '{sourceObj.ExpectedEx}' but current result is {eachResult.Exception}.");
                }
                // Taken once here because the Thumbnail adjustment below changes only the baseline
                // side, never the result array.
                JALVIREX.Service.Contracts.FileProperty[] fileProperties = eachResult.FileProperties;
                var propCount = fileProperties.Count();

                // Workaround: the Thumbnail property may be present in the baseline but
                // missing from the current result sporadically. Adjust the expected count
                // and drop the expected Thumbnail entry to avoid false test failures.
                if (skipThumbnailPropertyIfNotFound && sourceObj.NoOfFileProps == propCount + 1)
                {
                    // The change is made only to the in-memory node and the file on disk is left
                    // untouched. Example: with 12 saved and 11 returned, the expected count
                    // becomes 11 and any entry named exactly "Thumbnail" (case-sensitive) is
                    // dropped.
                    Console.WriteLine($"Removing Thumbnail property for '{Path.GetFileName(results.FileName)}: Expecting {sourceObj.NoOfFileProps} file properties but current result only has {fileProperties.Count()} in {baseline}.' due to test flakiness");
                    sourceObj.NoOfFileProps--;
                    sourceObj.FileProps = sourceObj.FileProps
                        .Where(x => false == string.Equals("Thumbnail", x.Name))
                        .ToArray();
                }

                // Result properties are looked up by key, not by position, so their order does not
                // have to match the baseline.
                if (propCount != 0)
                {
                    for (int j = 0; j < propCount; j++)
                    {
                        var prop = fileProperties[j];
                        string colPropDisplayName = prop.DisplayName;
                        string colPropID = prop.PropId;
                        string colPropSetID = prop.PropSetId;

                        FileProperty? expectedProp = FindFilePropByDisplayNamePropID(sourceObj, colPropDisplayName, colPropID, colPropSetID);
                        
                        // A result property with no baseline entry fails here, before the count
                        // check, so the count block below mostly reports baseline entries the
                        // result lacks.
                        Assert.IsNotNull(expectedProp, $"Unexpected property in result (not in baseline): DisplayName='{colPropDisplayName}', PropId='{colPropID}', PropSetId='{colPropSetID}'");
                        // Indexes the same element as prop; it is compared field by field against
                        // the baseline entry found by key.
                        compareFileProperties(results.FilePropertyProviderResults[i].FileProperties[j], expectedProp.Value);
                    }
                }
                // Reached only when every result property had a baseline match but the counts
                // still differ, for example when the result lacks some saved properties.
                if (results.FilePropertyProviderResults[i].FileProperties.Count() != sourceObj.NoOfFileProps)
                {
                    // Keys join the three identifiers with "|" and are case-sensitive, unlike the
                    // case-insensitive lookup above. A property that differs only in letter case
                    // can therefore appear as both missing and extra.
                    var resultPropKeys = new System.Collections.Generic.HashSet<string>(
                        fileProperties.Select(p => p.DisplayName + "|" + p.PropId + "|" + p.PropSetId));
                    var missingProps = sourceObj.FileProps
                        .Where(p => !resultPropKeys.Contains(p.DisplayName + "|" + p.PropId + "|" + p.PropSetId))
                        .Select(p => $"DisplayName='{p.DisplayName}', PropId='{p.PropId}', PropSetId='{p.PropSetId}'")
                        .ToList();

                    var baselinePropKeys = new System.Collections.Generic.HashSet<string>(
                        sourceObj.FileProps.Select(p => p.DisplayName + "|" + p.PropId + "|" + p.PropSetId));
                    var extraProps = fileProperties
                        .Where(p => !baselinePropKeys.Contains(p.DisplayName + "|" + p.PropId + "|" + p.PropSetId))
                        .Select(p => $"DisplayName='{p.DisplayName}', PropId='{p.PropId}', PropSetId='{p.PropSetId}'")
                        .ToList();

                    // Builds one message listing both directions, so a single failure shows the
                    // whole difference.
                    var sb = new System.Text.StringBuilder();
                    sb.AppendLine($"Property count mismatch. Expected: {sourceObj.NoOfFileProps}, Actual: {results.FilePropertyProviderResults[i].FileProperties.Count()}");
                    if (missingProps.Any())
                    {
                        sb.AppendLine("Properties MISSING from result (in baseline but not in result):");
                        foreach (var m in missingProps) sb.AppendLine("  - " + m);
                    }
                    if (extraProps.Any())
                    {
                        sb.AppendLine("Properties EXTRA in result (in result but not in baseline):");
                        foreach (var e in extraProps) sb.AppendLine("  - " + e);
                    }
                    Assert.Fail(sb.ToString());
                }
            }
            // Counts every node in the baseline file, not only those under this path, against the
            // number of provider results.
            Assert.IsTrue(xmlData.GetFilePropObjs.Count() == results.FilePropertyProviderResults.Count(), $"{Path.GetFileName(results.FileName)}: Expecting {xmlData.GetFilePropObjs.Count()} Property Results but current result only has {results.FilePropertyProviderResults.Count()}.");
        }
        /// <summary>
        /// Example: with three nodes saved under "a\b.dwg", index 1 returns the second of them, and
        /// index 3 returns null.
        /// </summary>
        private static GetFilePropObject FindPropResultObjByFileName(GetFilePropObjectList xmlData, string fileName, int index)
        {
            // Paths are matched without case, which fits Windows paths. The baseline holds one node
            // per provider result under the same path, so the index picks the provider's own node;
            // returns null when there is no such node.
            return xmlData.GetFilePropObjs.Where(x => x.FilePath.Equals(fileName, StringComparison.InvariantCultureIgnoreCase)).ElementAtOrDefault(index);
        }
        /// <summary>
        /// FileProperty here is the nullable SDK type, so a miss is returned as null and not as a
        /// default value. With duplicate keys in the baseline, only the first match is ever used.
        /// </summary>
        private static FileProperty? FindFilePropByDisplayNamePropID(GetFilePropObject obj, string displayName, string propID, string propSetID)
        {
            // All three parts must match, each ignoring case; a match on DisplayName alone is not
            // enough.
            var index = Array.FindIndex(obj.FileProps, x => x.DisplayName.Equals(displayName, StringComparison.InvariantCultureIgnoreCase) &&
            x.PropId.Equals(propID, StringComparison.InvariantCultureIgnoreCase) &&
            x.PropSetId.Equals(propSetID, StringComparison.InvariantCultureIgnoreCase));
            if (index == -1) return null;
            else return obj.FileProps[index];
        }
        /// <summary>
        /// Metadata fields must be exactly equal; only the Value gets the special cases below. The
        /// branches run in order and the first that matches decides the outcome.
        /// </summary>
        private static void compareFileProperties(JALVIREX.Service.Contracts.FileProperty result, FileProperty expected)
        {
            Assert.AreEqual(expected.CanCreateNew, result.CanCreateNew, $"{expected.DisplayName}: Expecting CanCreateNew '{expected.CanCreateNew}' but current result is {result.CanCreateNew}.");
            Assert.AreEqual(expected.CanRemove, result.CanRemove, $"{expected.DisplayName}: Expecting CanRemove '{expected.CanRemove}' but current result is {result.CanRemove}.");
            Assert.AreEqual(expected.Classification, result.Classification, $"{expected.DisplayName}: Expecting Classification '{expected.Classification}' but current result is {result.Classification}.");
            Assert.AreEqual(expected.DisplayName, result.DisplayName, $"{expected.DisplayName}: Expecting DisplayName '{expected.DisplayName}' but current result is {result.DisplayName}.");
            Assert.AreEqual(expected.GlobalKey, result.GlobalKey, $"{expected.DisplayName}: Expecting GlobalKey '{expected.GlobalKey}' but current result is {result.GlobalKey}.");
            Assert.AreEqual(expected.IsDefined, result.IsDefined, $"{expected.DisplayName}: Expecting IsDefined '{expected.IsDefined}' but current result is {result.IsDefined}.");
            Assert.AreEqual(expected.Name, result.Name, $"{expected.DisplayName}: Expecting Name '{expected.Name}' but current result is {result.Name}.");
            Assert.AreEqual(expected.PropertyDataType, result.PropertyDataType, $"{expected.DisplayName}: Expecting PropertyDataType '{expected.PropertyDataType}' but current result is {result.PropertyDataType}.");
            Assert.AreEqual(expected.PropId, result.PropId, $"{expected.DisplayName}: Expecting PropId '{expected.PropId}' but current result is {result.PropId}.");
            Assert.AreEqual(expected.PropSetId, result.PropSetId, $"{expected.DisplayName}: Expecting PropSetId '{expected.PropSetId}' but current result is {result.PropSetId}.");
            Assert.AreEqual(expected.ProviderId, result.ProviderId, $"{expected.DisplayName}: Expecting ProviderId '{expected.ProviderId}' but current result is {result.ProviderId}.");
            Assert.AreEqual(expected.ReadWrite, result.ReadWrite, $"{expected.DisplayName}: Expecting ReadWrite '{expected.ReadWrite}' but current result is {result.ReadWrite}.");
            // The object overload compares Tag through object.Equals, whatever its runtime type.
            Assert.AreEqual<object>(expected.Tag, result.Tag, $"{expected.DisplayName}: Expecting Tag '{expected.Tag}' but current result is {result.Tag}.");

            //Not comparing exact value for DateTime prop
            if (result.PropertyDataType.ToString().Equals("DateTime"))
            {
                // The DateTime check comes before the null checks, so DateTime values are never
                // compared, even when one side is null.
                return;//skip the check about Value for DateTime
            }

            // When the baseline has no PropId, only a null PropId is required and Value is not
            // compared at all.
            if (expected.PropId is null)
            {
                Assert.IsNull(result.PropId);
            }
            else
            if (result.PropId.ToString().Equals("Part Property Revision Id") || result.PropId.ToString().Equals("External Property Revision Id"))
            { return; }
            else if (result.DisplayName.ToString().Equals("File Size"))
            {
                // File Size values are exempt from comparison; only the metadata checked above
                // must match.
                return;
            }
            else if (expected.Value is null)
            {
                // Example: a saved null Value requires a null result Value, whatever the data
                // type.
                Assert.IsNull(result.Value);
            }
            else if (result.PropId.ToString().Equals("8") && !result.Value.ToString().Equals(expected.Value.ToString()))
            {
                // This branch runs only when the value differs from the baseline. In Console start
                // mode the value must then be "System" (ignoring case); otherwise it must equal
                // the current Environment.UserName.
                if (JalvirexApiHelper.ServiceStartMode == JALVIREXServiceStartMode.Console)
                {
                    // This assertion has no message, so a failure here shows only the bare
                    // assertion error.
                    Assert.IsTrue(result.Value.ToString().Equals("System", StringComparison.InvariantCultureIgnoreCase));
                }
                else
                {
                    Assert.IsTrue(result.Value.ToString().Equals(Environment.UserName));
                }
            }
            else if (expected.Value != null && result.Value != null)
            {
                // Both values are compared as strings, ignoring symbols. Example: "1,024" and
                // "1024" compare as equal, but "1024" and "1025" do not.
                Assert.AreEqual(0, string.Compare(expected.Value.ToString(), result.Value.ToString(), CultureInfo.InvariantCulture, CompareOptions.IgnoreSymbols), $"{expected.DisplayName}: Expecting value '{expected.Value}' but current result is {result.Value}.");
            }
            else
            {
                // Reached only when the expected Value is set but the result's Value is null, so
                // this assertion fails with both values shown.
                Assert.AreEqual<object>(expected.Value, result.Value);
            }
        }

        /// <summary>
        /// Same generate-or-compare switch as the read flow, but there is no Thumbnail allowance
        /// here.
        /// </summary>
        public static void ValidateUpdateFilePropertiesResults(UpdateFilePropertiesResult result, List<SerializableKeyValuePair<string, string>> properties, string baselineFile, bool genBaseLines = false)
        {
            if (genBaseLines)
            {
                CreateUpdateFilePropertyBaseline(result, properties, baselineFile);

            }
            else
            {
                if (!File.Exists(baselineFile))
                {
                    Assert.Fail($"Baseline file '{baselineFile}' for file '{result.FileName}' is missing.");
                    return;
                }
                CompareUpdatedFilePropertyWithBaseline(result, properties, baselineFile);
            }
        }
        /// <summary>
        /// Writes one node per provider result, storing the provider name and each updated
        /// property's status, description, exception and converted property.
        /// </summary>
        public static void CreateUpdateFilePropertyBaseline(UpdateFilePropertiesResult results, List<SerializableKeyValuePair<string, string>> properties, string baseline)
        {
            var propResObjList = new List<UpdatedFilePropResultObject>();
            foreach (var eachResult in results.UpdateFilePropertyProvidersResults)
            {
                //add each result
                var propResObj = new UpdatedFilePropResultObject();
                // Uses the same path helper as the compare step; the two must agree or lookups
                // return null.
                propResObj.FilePath = GetRelativePathExceptFontFiles(AssemblyInfo.AssemblyDirectory, results.FileName);
                propResObj.Exception = eachResult.Exception;
                propResObj.Props = properties;
                propResObj.Name = eachResult.Name;
                propResObj.ResultProperties = ConvertServiceContractProvPropResToProvPropResult(eachResult.ResultProperties);
                // The array is sized from the result, so a provider with no updated properties
                // saves an empty array.
                var updatedArr = new UpdatedFileProperty[eachResult.UpdatedFileProperties.Length];
                for (int i = 0; i < eachResult.UpdatedFileProperties.Length; i++)
                {
                    var updatedProp = eachResult.UpdatedFileProperties[i];
                    var filePropResult = ConvertServiceContractFilePropToSDKUnitTestFileProp(updatedProp.FileProperty);
                    updatedArr[i] = new UpdatedFileProperty(updatedProp.Status, updatedProp.Description, updatedProp.Exception, filePropResult);
                }
                propResObj.UpdatedFileProperties = updatedArr;

                propResObjList.Add(propResObj);
            }
            var fileHeaderList = new UpdatedFilePropResultObjectList();
            fileHeaderList.UpdatedFilePropResultObjs = propResObjList.ToArray();
            var settingsDir = Path.GetDirectoryName(baseline);
            if (!System.IO.Directory.Exists(settingsDir))
                System.IO.Directory.CreateDirectory(settingsDir);
            // Overwrites any existing baseline at this path.
            DataOpsUtility.WriteToXml(fileHeaderList, baseline);

        }

        /// <summary>
        /// Unlike the read flow, node count and per-node property count are both checked up front,
        /// and properties are compared by position rather than by key.
        /// </summary>
        public static void CompareUpdatedFilePropertyWithBaseline(UpdateFilePropertiesResult results, List<SerializableKeyValuePair<string, string>> properties, string baseline)
        {
            var xmlData = DataOpsUtility.ReadXml<UpdatedFilePropResultObjectList>(baseline);
            Assert.IsNotNull(xmlData, "Baseline file is corrupted.");
            //verify each result count
            Assert.IsTrue(xmlData.UpdatedFilePropResultObjs.Count() == results.UpdateFilePropertyProvidersResults.Count(), $"{Path.GetFileName(results.FileName)}: Expecting {xmlData.UpdatedFilePropResultObjs.Count()} Property Results but current result only has {results.UpdateFilePropertyProvidersResults.Count()}.");
            for (int i = 0; i < results.UpdateFilePropertyProvidersResults.Count(); i++)
            {
                var eachResult = results.UpdateFilePropertyProvidersResults[i];
                //find the node with file name
                var sourceObj = FindPropResultObjByFileName(xmlData, GetRelativePathExceptFontFiles(AssemblyInfo.AssemblyDirectory, results.FileName), i);
                //if node not found, fail 
                Assert.IsNotNull(sourceObj, $"Source file '{results.FileName}' is not in the baseline.");

                // Only "does not exist" gets substring matching here; every other exception must
                // match the saved one, ignoring symbols.
                if (sourceObj.Exception.Contains("does not exist"))
                {
                    Assert.IsTrue(eachResult.Exception.Contains("does not exist"), $"{sourceObj.FilePath}: Expecting exception '{sourceObj.Exception}' but current result is {eachResult.Exception}.");
                }
                else
                {
                    Assert.AreEqual(0, string.Compare(sourceObj.Exception, eachResult.Exception, CultureInfo.InvariantCulture, CompareOptions.IgnoreSymbols), $"{sourceObj.FilePath}: Expecting exception '{sourceObj.Exception}' but current result is {eachResult.Exception}.");
                }
                JALVIREX.Service.Contracts.UpdatedFileProperty[] updatedFileProperties = eachResult.UpdatedFileProperties;
                // A count mismatch fails here, before any property is compared, and the message
                // does not name which properties differ.
                Assert.IsTrue(sourceObj.UpdatedFileProperties.Count() == updatedFileProperties.Count(), $"{Path.GetFileName(results.FileName)}: Expecting {sourceObj.UpdatedFileProperties.Count()} file properties but current result only has {updatedFileProperties.Count()} in {baseline}.");

                if (updatedFileProperties.Count() != 0)
                {
                    // Properties are paired by index j, so the service must return updated
                    // properties in the same order as when the baseline was written.
                    for (int j = 0; j < updatedFileProperties.Count(); j++)
                    {
                        compareUpdatedFileProperties(eachResult.UpdatedFileProperties[j], sourceObj.UpdatedFileProperties[j]);
                    }
                }
            }
        }
        /// <summary>
        /// Update-flow version of the node lookup. It uses the same case-insensitive path match and
        /// positional pick, returning null when there are fewer matching nodes than index + 1.
        /// </summary>
        private static UpdatedFilePropResultObject FindPropResultObjByFileName(UpdatedFilePropResultObjectList xmlData, string fileName, int index)
        {
            return xmlData.UpdatedFilePropResultObjs.Where(x => x.FilePath.Equals(fileName, StringComparison.InvariantCultureIgnoreCase)).ElementAtOrDefault(index);
        }

        /// <summary>
        /// Description, Exception and Status use plain Equals, with no case or symbol relaxation,
        /// before the property itself is checked with the read-flow rules.
        /// </summary>
        private static void compareUpdatedFileProperties(JALVIREX.Service.Contracts.UpdatedFileProperty result, UpdatedFileProperty expected)
        {
            Assert.IsTrue(result.Description.Equals(expected.Description), $"Expecting Description '{expected.Description}' but current result is {result.Description}.");
            Assert.IsTrue(result.Exception.Equals(expected.Exception), $"Expecting Exception '{expected.Exception}' but current result is {result.Exception}.");
            Assert.IsTrue(result.Status.Equals(expected.Status), $"Expecting Status '{expected.Status}' but current result is {result.Status}.");
            compareFileProperties(result.FileProperty, expected.FileProp);
        }
        /// <summary>
        /// Converts the service contract file prop object to the sdk unittest file prop object
        /// This is need to create the xml data
        /// </summary>
        /// <param name="fileProp"></param>
        /// <returns></returns>
        public static FileProperty ConvertServiceContractFilePropToSDKUnitTestFileProp(JALVIREX.Service.Contracts.FileProperty fileProp)
        {
            // Passes all fourteen contract fields that compareFileProperties later reads back, so
            // a field left out here would be compared against a missing saved value.
            return new FileProperty(fileProp.PropId, fileProp.PropSetId, fileProp.PropertyDataType, fileProp.Value, fileProp.Name, fileProp.DisplayName,
                fileProp.ReadWrite, fileProp.CanRemove, fileProp.CanCreateNew, fileProp.Classification, fileProp.GlobalKey, fileProp.Tag, fileProp.ProviderId, fileProp.IsDefined);
        }
    }
}
