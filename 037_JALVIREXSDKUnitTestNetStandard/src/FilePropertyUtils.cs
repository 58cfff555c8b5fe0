/*
 * Checks objects returned by an add-in provider against baseline objects in MSTest unit tests, and
 * fails through Assert on the first mismatch. Property results are paired by Name. File properties
 * are paired by a PropId, PropSetId and data-type key. Updated-property results are paired by the
 * same three fields, and each pair is then compared field by field in CompareFileProperty and
 * value by value in CompareFilePropertyValue. One flag, set once when the outer class is
 * initialised, records whether the local time zone follows the same rules as the zone the
 * baselines were recorded in, and DateTime values are compared only when it is true. A
 * caller-supplied predicate can skip the value check for chosen properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.SDK.UnitTest.NetStandard.DataType;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace JALVIREX.SDK.UnitTest.NetStandard
{
    /// <summary>
    /// Holds only the time-zone flag; the comparison methods live in the nested Contract class.
    /// </summary>
    public static class FilePropertyUtils
    {
        /// <summary>
        /// Zone the baseline DateTime values were recorded in, looked up by its system ID; if the
        /// ID is not found, FindSystemTimeZoneById throws and initialisation of this class fails.
        /// </summary>
        private const string _baselineTimeZoneId = "Singapore Standard Time";

        /// <summary>
        /// True only when the local zone's rules match the baseline zone; read by the DateTime
        /// branch of CompareFilePropertyValue.
        /// </summary>
        private static readonly bool _areDateTimeChecksValid;

        /// <summary>
        /// Runs once, before the first access to a static member of this class, which here first
        /// happens when a DateTime value is compared; an exception thrown here reaches the caller
        /// wrapped in TypeInitializationException.
        /// </summary>
        static FilePropertyUtils()
        {
            _areDateTimeChecksValid = AreDateTimeChecksValid();
        }


        private static bool AreDateTimeChecksValid()
        {
            TimeZoneInfo baselineTimeZone = TimeZoneInfo.FindSystemTimeZoneById(_baselineTimeZoneId);
            TimeZoneInfo currentTimeZone = TimeZoneInfo.Local;

            // HasSameRules compares the base UTC offset and the adjustment rules, not the zone ID,
            // so any zone with identical rules also counts as a match.
            bool areSame = baselineTimeZone.HasSameRules(currentTimeZone);
            if (!areSame)
            {
                ShowDeveloperErrorOrAssert($"Running property tests in a timezone different than where the test baselines were recorded.\nCurrent Time Zone: {currentTimeZone.DisplayName}\nIgnoring date comparisons\n");
            }

            return areSame;
        }

        private static void ShowDeveloperErrorOrAssert(string message)
        {

        }

        /// <summary>
        /// Every failure is reported as an MSTest Assert exception, so the first mismatch stops the
        /// calling test.
        /// </summary>
        public static class Contract
        {
            /// <summary>
            /// Pairs each actual result with the expected one of the same Name, compared
            /// case-sensitively, and then requires an equal IsGlobal and a value that is equal when
            /// case is ignored.
            /// </summary>
            public static void CompareResultProperties(IProviderPropertyResult[] actualResultProperties,
                ProviderPropertyResult[] expectedResultProperties)
            {
                // A null or empty baseline accepts anything, including a null actual array.
                if ((expectedResultProperties == null || expectedResultProperties.Length == 0))
                    return;

                Assert.IsFalse((actualResultProperties == null || actualResultProperties.Length == 0),
                    "No ProviderPropertyResult is found");
                // Lengths must match before the per-item loop runs.
                Assert.IsTrue(expectedResultProperties.Length == actualResultProperties.Length,
                    $"Number of ProviderPropertyResult is {actualResultProperties.Length}, expected {expectedResultProperties.Length} properties");

                foreach (var actualResultPro in actualResultProperties)
                {
                    var expectedResultPro =
                        expectedResultProperties.FirstOrDefault(o => o.Name.Equals(actualResultPro.Name));
                    Assert.IsNotNull(expectedResultPro, $"ProviderPropertyResult {actualResultPro.Name} is not found");
                    Assert.IsTrue(actualResultPro.IsGlobal == expectedResultPro.IsGlobal);
                    var expectedValue = expectedResultPro.Value;
                    // TranslateValueToFullPath is a nullable flag; null and false both keep the
                    // stored value unchanged.
                    if (expectedResultPro.TranslateValueToFullPath != null && expectedResultPro.TranslateValueToFullPath.Value)
                    {
                        // The stored value is treated as a relative path: three parent steps are
                        // prefixed and it is resolved against the current working directory, so a
                        // baseline of "Data\\in.txt" points three folders above where the test
                        // runs.
                        expectedValue = PathExtension.GetAbsolutePath(Directory.GetCurrentDirectory(), "..\\..\\..\\" + expectedResultPro.Value, true);
                    }
                    // Compared ignoring case under the invariant culture, so "C:\\DATA\\IN.TXT"
                    // equals "c:\\data\\in.txt".
                    Assert.IsTrue(actualResultPro.Value.Equals(expectedValue, StringComparison.InvariantCultureIgnoreCase));
                }
            }

            /// <summary>
            /// Compares the ResultObject with the Baseline
            /// </summary>
            /// <param name="actualResult">The result.</param>
            /// <param name="expectedResult">The baseline.</param>
            /// 
            public static void CompareFileProperties(IFileProperty[] actualResult, FileProperty[] expectedResult)
            {
                // This excluder never excludes, so every property whose baseline has a non-null
                // value gets its value compared.
                CompareFileProperties(actualResult, expectedResult, (IFileProperty a) => false);
            }
            /// <summary>
            /// Compares the ResultObject with the Baseline
            /// </summary>
            /// <param name="actualResult">The result.</param>
            /// <param name="expectedResult">The baseline.</param>
            /// <param name="excluder"></param>
            public static void CompareFileProperties(IFileProperty[] actualResult, FileProperty[] expectedResult, Predicate<IFileProperty> excluder)
            {
                // An empty actual result passes only when the baseline is also null or empty.
                if (actualResult == null || actualResult.Length == 0)
                {
                    Assert.IsTrue(((expectedResult == null) || (expectedResult.Length == 0)), "Expected value has different number of File properties");

                    return;
                }
                // The raw lengths are kept so the end of the method can also check the totals that
                // include nameless entries, which are dropped below.
                var expectedResultCount = expectedResult.Length;
                var actualResultCount = actualResult.Length;

                // Working on copies leaves the caller's arrays intact while matched entries are
                // removed.
                var actualCopy = new List<IFileProperty>(actualResult);
                var expectedCopy = new List<FileProperty>(expectedResult);

                // Entries whose Name is null, empty or whitespace take no part in the matching.
                actualCopy.RemoveAll(o => string.IsNullOrWhiteSpace(o.Name));
                expectedCopy.RemoveAll(o => string.IsNullOrWhiteSpace(o.Name));
                var processedExpectedCount = expectedCopy.Count;
                var processedActualCount = actualCopy.Count;
                foreach (var fileProp in expectedCopy)
                {
                    // The key joins PropId, PropSetId and the enum name of the data type with "!",
                    // compared case-insensitively; PropId "5", PropSetId "ABC" and String give
                    // "5!ABC!String", which also matches "5!abc!string".
                    var similarActual = actualCopy.Where(o => $"{o.PropId}!{o.PropSetId}!{o.PropertyDataType}".Equals($"{fileProp.PropId}!{fileProp.PropSetId}!{fileProp.PropertyDataType}", StringComparison.InvariantCultureIgnoreCase));
                    // Count() re-runs the lazy query over the current actualCopy, so entries
                    // removed in earlier iterations are no longer seen.
                    if (similarActual.Count() >= 2)
                    {
                        Assert.Fail($"There are 2 file properties with same identifier: {fileProp.Name} returned by provider");
                    }
                    else if (similarActual.Count() == 1)
                    {
                        CompareFileProperty(similarActual.FirstOrDefault(), fileProp, excluder);
                        // Removing the matched entry stops a later baseline with the same key from
                        // pairing with it again; such a baseline then fails as not returned.
                        actualCopy.Remove(similarActual.FirstOrDefault());
                    }
                    else
                    {
                        Assert.Fail($"File property with Identifier: {fileProp.Name} was not returned by provider");
                    }
                }

                // Compares the counts taken after nameless entries were dropped and before any
                // removal; 3 expected and 4 actual named entries fail here even when all 3
                // expected ones matched.
                Assert.AreEqual(processedExpectedCount, processedActualCount, "Expected value has different number of File properties");
                // The unfiltered lengths must match too, so the totals including nameless entries
                // must agree on both sides.
                Assert.AreEqual(expectedResultCount, actualResultCount, "Expected value has different number of File properties");

            }

            /// <summary>
            /// Blank string fields and a null Tag in the baseline act as wildcards; the flags, data
            /// type and Classification must always match with Equals.
            /// </summary>
            public static void CompareFileProperty(IFileProperty actualResult, FileProperty expectedResult, Predicate<IFileProperty> excluder)
            {
                var message =
                    "{0} is NOT the same\n Expected *{1}*\n Actual *{2}* ";
                // The template is filled with the field name, the expected value and the actual
                // value, giving e.g. "PropId is NOT the same\n Expected *5*\n Actual *6*".
                Assert.IsTrue(string.IsNullOrWhiteSpace(expectedResult.PropId) || (expectedResult.PropId.Equals(actualResult.PropId)), string.Format(message, "PropId", expectedResult.PropId, actualResult.PropId));
                Assert.IsTrue(string.IsNullOrWhiteSpace(expectedResult.PropSetId) || (expectedResult.PropSetId.Equals(actualResult.PropSetId)), string.Format(message, "PropSetId", expectedResult.PropSetId, actualResult.PropSetId));
                //PropertyValue
                if (!excluder(actualResult) && expectedResult.Value != null)
                {
                    // Reached only when the excluder returns false for the actual property and the
                    // baseline holds a value; a null baseline value accepts any actual value.
                    CompareFilePropertyValue(actualResult, expectedResult);
                }
                // Name and DisplayName are compared ordinally and case-sensitively, unlike the
                // case-insensitive key used to pair properties.
                Assert.IsTrue(string.IsNullOrWhiteSpace(expectedResult.Name) || (expectedResult.Name.Equals(actualResult.Name)), string.Format(message, "Name", expectedResult.Name, actualResult.Name));
                Assert.IsTrue(string.IsNullOrWhiteSpace(expectedResult.DisplayName) || (expectedResult.DisplayName.Equals(actualResult.DisplayName)), string.Format(message, "DisplayName", expectedResult.DisplayName, actualResult.DisplayName));
                // Also asserted at the start of CompareFilePropertyValue, so a type mismatch fails
                // there first whenever the value is checked.
                Assert.IsTrue(expectedResult.PropertyDataType.Equals(actualResult.PropertyDataType), string.Format(message, "PropertyDataType", expectedResult.PropertyDataType, actualResult.PropertyDataType));

                Assert.IsTrue(expectedResult.ReadWrite.Equals(actualResult.ReadWrite), string.Format(message, "ReadWrite", expectedResult.ReadWrite, actualResult.ReadWrite));

                Assert.IsTrue(expectedResult.CanRemove.Equals(actualResult.CanRemove), string.Format(message, "CanRemove", expectedResult.CanRemove, actualResult.CanRemove));

                Assert.IsTrue(expectedResult.CanCreateNew.Equals(actualResult.CanCreateNew), string.Format(message, "CanCreateNew", expectedResult.CanCreateNew, actualResult.CanCreateNew));

                Assert.IsTrue(expectedResult.Classification.Equals(actualResult.Classification), string.Format(message, "Classification", expectedResult.Classification, actualResult.Classification));

                Assert.IsTrue(string.IsNullOrWhiteSpace(expectedResult.GlobalKey) || (expectedResult.GlobalKey.Equals(actualResult.GlobalKey)), string.Format(message, "GlobalKey", expectedResult.GlobalKey, actualResult.GlobalKey));

                Assert.IsTrue(string.IsNullOrWhiteSpace(expectedResult.ProviderId) || (expectedResult.ProviderId.Equals(actualResult.ProviderId)), string.Format(message, "ProviderId", expectedResult.ProviderId, actualResult.ProviderId));

                Assert.IsTrue(((expectedResult.Tag == null) || (expectedResult.Tag.Equals(actualResult.Tag))), string.Format(message, "Tag", expectedResult.Tag, actualResult.Tag));

                Assert.IsTrue(expectedResult.IsDefined.Equals(actualResult.IsDefined), string.Format(message, "IsDefined", expectedResult.IsDefined, actualResult.IsDefined));

            }

            /// <summary>
            /// Both values are boxed objects; the switch picks the branch from the actual data
            /// type, and each branch casts or converts the values to match it.
            /// </summary>
            private static void CompareFilePropertyValue(IFileProperty actualResult, FileProperty expectedResult)
            {
                Assert.AreEqual(expectedResult.PropertyDataType, actualResult.PropertyDataType);

                #region Check the Value
                switch (actualResult.PropertyDataType)
                {
                    case DataTypeEnum.Bool:
                        // Assert.AreEqual on boxed values uses object Equals, so true matches
                        // true, but a baseline stored as the string "True" would not match a bool.
                        Assert.AreEqual(expectedResult.Value, actualResult.Value);
                        break;
                    case DataTypeEnum.DateTime:
                        var fileDateTime = actualResult.Value;
                        var baselineDateTime = expectedResult.Value;
                        // When the flag is false this branch asserts nothing, so any value, even
                        // null, passes.
                        if (FilePropertyUtils._areDateTimeChecksValid)
                        {
                            //Ignore System.DateTime values while validating if system time zone is not the same, because most of
                            //these providers are DLL based and provide exact system values (in UTC kind) to DateTime property values
                            Assert.IsNotNull(fileDateTime);
                            // Equals on the boxed values requires both to be DateTime with the
                            // same ticks.
                            Assert.IsTrue(fileDateTime.Equals(baselineDateTime));
                        }
                        break;
                    case DataTypeEnum.Numeric:
                        // FileAttributes values are compared as enums; the baseline is cast to
                        // FileAttributes as well, so the cast throws if it holds another type.
                        if (actualResult.Value is FileAttributes)
                        {
                            var fileAttributes1 = (FileAttributes)actualResult.Value;
                            var fileAttributes2 = (FileAttributes)expectedResult.Value;
                            Assert.IsTrue(fileAttributes1.CompareTo(fileAttributes2) == 0);
                        }
                        else
                        {
                            // Other numbers are converted to float, so an int 5 in the result and
                            // a double 5.0 in the baseline both become 5f and pass.
                            var fileFloat = Convert.ToSingle(actualResult.Value);
                            var fileAttributes = Convert.ToSingle(expectedResult.Value);
                            Assert.AreEqual(fileAttributes, fileFloat);
                        }

                        break;
                    case DataTypeEnum.String:

                        Assert.IsNotNull(actualResult.Value);
                        var actualStr = (string)actualResult.Value;
                        var expectedStr = (string)expectedResult.Value;
                        // Culture-aware comparison that ignores whitespace, punctuation and
                        // symbols but not case, so "file-name.txt" equals "filename txt" while
                        // "File.txt" does not equal "file.txt".
                        Assert.IsTrue(string.Compare(actualStr, expectedStr, CultureInfo.CurrentCulture, CompareOptions.IgnoreSymbols) == 0);
                        break;
                    case DataTypeEnum.Image:
                        Assert.IsNotNull(actualResult.Value);

                        // SequenceEqual requires the same length and the same byte at every
                        // position.
                        Assert.IsTrue(((byte[])actualResult.Value).SequenceEqual((byte[])expectedResult.Value), string.Format("Expected : {0} and Actual : {1} Image size doesn't match", (byte[])expectedResult.Value, (byte[])actualResult.Value));
                        break;
                    // Data types not listed above get no value check.
                    default:
                        break;
                }
                #endregion
            }

            /// <summary>
            /// Pairs each updated property with its baseline, then checks the description, the
            /// exception message and the status, and, unless the description says read-only, the
            /// property itself.
            /// </summary>
            public static void CompareUpdatedFilePropResults(IUpdatedFileProperty[] actualResult, UpdatedFilePropResultObject expectedResult, Predicate<IFileProperty> excluder)
            {
                if (actualResult != null && actualResult.Any())
                {
                    var message =
                    "{0} is NOT the same\n Expected *{1}*\n Actual *{2}* ";

                    // Counts must match before any pairing is done.
                    Assert.IsTrue(expectedResult.UpdatedFileProperties.Length == actualResult.Length, string.Format(message, "Number of UpdatedFileProperties", expectedResult.UpdatedFileProperties.Length, actualResult.Length));
                   
                    for (int i = 0; i < actualResult.Length; i++)
                    {
                        var currentUpdFileProp = actualResult[i];
                        // Takes the first baseline whose PropSetId, PropId and data type are equal
                        // under ordinal, case-sensitive comparison.
                        var baselineMatchingUpdatedFileProp = expectedResult.UpdatedFileProperties.FirstOrDefault(item =>
                                                    item.FileProp.PropSetId == currentUpdFileProp.Property.PropSetId &&
                                                    item.FileProp.PropId == currentUpdFileProp.Property.PropId &&
                                                    item.FileProp.PropertyDataType == currentUpdFileProp.Property.PropertyDataType);
                        // Compared under the invariant culture ignoring whitespace and
                        // punctuation, so a trailing period or an extra space does not fail.
                        Assert.AreEqual(0, String.Compare(baselineMatchingUpdatedFileProp.Description, currentUpdFileProp.Description, CultureInfo.InvariantCulture, CompareOptions.IgnoreSymbols), string.Format(message, "Description", baselineMatchingUpdatedFileProp.Description, currentUpdFileProp.Description));


                        if (currentUpdFileProp.Exception == null)
                        {
                            Assert.IsNull(baselineMatchingUpdatedFileProp.Exception, $"Expected Exception is not null, but current result is not returning any Exception");
                        }
                        else
                        {
                            //The baseline exception may include the full name- namespace, class etc. 
                            //so, take only the message portion of the baseline exception and compare with the message of the Actual Result
                            var currentException = baselineMatchingUpdatedFileProp.Exception.Contains(": ") ? baselineMatchingUpdatedFileProp.Exception.Substring(baselineMatchingUpdatedFileProp.Exception.IndexOf(": ") + 2) : baselineMatchingUpdatedFileProp.Exception;
                            // A baseline of "System.InvalidOperationException: Value is locked" is
                            // cut after the first ": " to "Value is locked" and compared with the
                            // actual exception's Message; text without ": " is used whole.
                            Assert.AreEqual(0, String.Compare(currentException, currentUpdFileProp.Exception.Message, CultureInfo.InvariantCulture, CompareOptions.IgnoreSymbols), string.Format(message, "Exception", baselineMatchingUpdatedFileProp.Exception, currentUpdFileProp.Exception));
                        }

                        // The two statuses are compared by value: the baseline's OperationStatus and the
                        // contract's FileState list the same states in the same order.
                        Assert.IsTrue((int)baselineMatchingUpdatedFileProp.Status == (int)currentUpdFileProp.Status, string.Format(message, "Status", baselineMatchingUpdatedFileProp.Status, currentUpdFileProp.Status));

                        // Contains is ordinal and case-sensitive, so only the exact lowercase
                        // "read-only" skips the property comparison.
                        if(!currentUpdFileProp.Description.Contains("read-only"))
                        {
                            CompareFileProperty(currentUpdFileProp.Property, baselineMatchingUpdatedFileProp.FileProp, excluder);
                        }
                    }
                }
                else
                {
                    // Here the baseline list itself must be null; an empty baseline array fails
                    // this assert.
                    Assert.IsNull(expectedResult.UpdatedFileProperties, $"Expected UpdatedFileProperties is not null, but current result is returning 0 UpdatedFileProperty");
                }
            }

            /// <summary>
            /// Builds a FileProperty from the fourteen values of an IFileProperty, passed to the
            /// constructor in the order shown, with Value passed as the same object.
            /// </summary>
            public static FileProperty ConvertFilePropToSDKUnitTestFileProp(IFileProperty fileProp)
            {
                return new FileProperty(fileProp.PropId, fileProp.PropSetId, fileProp.PropertyDataType, fileProp.Value, fileProp.Name, fileProp.DisplayName, fileProp.ReadWrite, fileProp.CanRemove, fileProp.CanCreateNew, fileProp.Classification, fileProp.GlobalKey, fileProp.Tag, fileProp.ProviderId, fileProp.IsDefined);
            }
        }
    }
}
