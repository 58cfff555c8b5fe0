/*
 * Asserts that results returned through the service contracts (ProviderPropertyResult,
 * FileProperty and UpdatedFileProperty) match baseline DataType objects. MSTest Assert fails the
 * test at the first mismatch. CompareFileProperties pairs each expected property with an actual
 * one by a PropId!PropSetId!PropertyDataType key, and CompareFileProperty then checks each pair
 * field by field. CompareUpdatedFilePropResults pairs updated entries on the same three fields and
 * reuses CompareFileProperty for the nested property. Value checks go through
 * CompareFilePropertyValue, which picks a comparison for each data type. DateTime values are
 * skipped when the shared _areDateTimeChecksValid flag, set once in the static constructor, is
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALVIREX.Service.Contracts;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using DataType= JALVIREX.SDK.UnitTest.DataType;
using System.IO;
using System.Globalization;
using JALVIREX.Common.Utils;


namespace JALVIREX.SDK.UnitTest
{
    /// <summary>
    /// Provides utilities to support unit tests 
    /// </summary>
    public static partial class FilePropertyUtils
    {
        /// <summary>
        /// Defines the WCF class
        /// </summary>
        public static class WCF
        {
            /// <summary>
            /// Compares the provider property results
            /// </summary>
            /// <param name="actualResultProperties">Actual ProviderPropertyResult properties</param>
            /// <param name="expectedResultProperties">Expected ProviderPropertyResult properties</param>
            public static void CompareResultProperties(ProviderPropertyResult[] actualResultProperties, DataType.ProviderPropertyResult[] expectedResultProperties)
            {
                // A null or empty expectation ends the check before the actual results are looked
                // at, so any actual entries pass.
                if ((expectedResultProperties == null) || (expectedResultProperties.Length == 0))
                    return;

                // Once something is expected, the actual list must be non-null and non-empty.
                Assert.IsTrue((actualResultProperties != null) && (actualResultProperties.Length != 0), "No ProviderPropertyResult found in actual result properties list");

                Assert.AreEqual(expectedResultProperties.Length, actualResultProperties.Length, "ProviderPropertyResult.Length");

                foreach (ProviderPropertyResult resultItem in actualResultProperties)
                {
                    // Entries are matched by Name with a case-sensitive Equals. If several
                    // expected entries share a name, the first one is used.
                    DataType.ProviderPropertyResult expectedResultProperty = expectedResultProperties.FirstOrDefault(o => o.Name.Equals(resultItem.Name));
                    Assert.IsNotNull(expectedResultProperty, string.Format("ProviderPropertyResult {0} is not found in expected result properties list", resultItem.Name));
                    Assert.AreEqual(expectedResultProperty.IsGlobal, resultItem.IsGlobal, "IsGlobal");
                    string resultPropValue = expectedResultProperty.Value;

                    // When TranslateValueToFullPath is null or false, the baseline value is
                    // compared as stored. When it is true, the stored relative value is prefixed
                    // with ..\..\..\ (for example data\f.txt becomes ..\..\..\data\f.txt) and
                    // resolved against the current working directory.
                    if (expectedResultProperty.TranslateValueToFullPath.HasValue)
                    {

                        if (expectedResultProperty.TranslateValueToFullPath.Value)
                        {
                            resultPropValue = PathExtension.GetAbsolutePath(Directory.GetCurrentDirectory(), "..\\..\\..\\" + expectedResultProperty.Value, true);
                        }
                    }
                    // Compares ignoring case with invariant culture, so path values that differ
                    // only in drive-letter or folder casing still match.
                    Assert.IsTrue(resultItem.Value.Equals(resultPropValue, StringComparison.InvariantCultureIgnoreCase));
                }
                
            }

            /// <summary>
            /// Compares the file properties
            /// </summary>
            /// <param name="baselinePath">Path of the baseline the expected result was read from</param>
            /// <param name="actualResult">Actual result</param>
            /// <param name="expectedResult">Expected result</param>
            /// <param name="excluder">Function to indicate what properties should not compare actual vs expected</param>
            public static void CompareFileProperties(string baselinePath, FileProperty[] actualResult, DataType.FileProperty[] expectedResult, Predicate<FileProperty> excluder = null)
            {
                // The message carries baselinePath so that a count failure points at the baseline
                // file that produced it.
                string message = "Expected value has different number of File properties (" + baselinePath + ")";
                // An empty or null actual result passes only when the expectation is also null or
                // empty.
                if ((actualResult == null) || (actualResult.Length == 0 ))
                {
                    Assert.IsTrue((expectedResult == null) || (expectedResult.Length == 0), message);
                    return;
                }
                
                // The raw lengths must agree first, including entries whose names are blank.
                Assert.AreEqual(expectedResult.Length, actualResult.Length, message);

                var actFilePropertiesNoBlanks  = new List<FileProperty>(actualResult);
                var exFilePropertiesNoBlanks = new List<DataType.FileProperty>(expectedResult);

               
                // Entries with blank or whitespace names are dropped from both sides before
                // pairing, and the remaining counts must also agree.
                actFilePropertiesNoBlanks.RemoveAll(o => string.IsNullOrWhiteSpace(o.Name));
                exFilePropertiesNoBlanks.RemoveAll(o => string.IsNullOrWhiteSpace(o.Name));

                Assert.AreEqual(actFilePropertiesNoBlanks.Count, exFilePropertiesNoBlanks.Count, message);

                foreach (DataType.FileProperty expectedFileProp in exFilePropertiesNoBlanks)
                {
                    // Builds a key for each side; for example, PropId 5, PropSetId {abc} and type
                    // String give 5!{abc}!String. Keys are compared ignoring case.
                    IEnumerable<FileProperty> allFilePropertiesFound =
                        actFilePropertiesNoBlanks.Where(o => string.Format("{0}!{1}!{2}", o.PropId, o.PropSetId, o.PropertyDataType)
                            .Equals(string.Format("{0}!{1}!{2}", expectedFileProp.PropId, expectedFileProp.PropSetId, expectedFileProp.PropertyDataType), StringComparison.InvariantCultureIgnoreCase));
                    // Two or more actual matches for one expected key fail the test, and zero
                    // matches also fail.
                    if (allFilePropertiesFound.Count() >= 2)
                        Assert.Fail("There are 2 file properties with same identifier: '" + expectedFileProp.Name + "' returned by provider");
                    else if (allFilePropertiesFound.Count() == 1)
                    {
                        // allFilePropertiesFound is a deferred query, so FirstOrDefault re-runs
                        // it. The compare and the lookup both happen before Remove, so they see
                        // the same element. Removing it stops a later expected entry from pairing
                        // with the same actual property.
                        CompareFileProperty(allFilePropertiesFound.FirstOrDefault(), expectedFileProp, excluder);
                        actFilePropertiesNoBlanks.Remove(allFilePropertiesFound.FirstOrDefault());
                    }
                    else
                        Assert.Fail("File property with identifier: '" + expectedFileProp.Name + "' was not returned by provider");
                }
                
            }

            /// <summary>
            /// Asserts the fields in a fixed order and stops at the first mismatch. PropId,
            /// PropSetId, Name, DisplayName, GlobalKey and ProviderId are skipped when the expected
            /// value is blank, and Tag and Value are skipped when the expected value is null.
            /// PropertyDataType, ReadWrite and Classification are compared by their ToString names,
            /// so the enum types on the two sides may differ. CanRemove, CanCreateNew and IsDefined
            /// are compared in every case.
            /// </summary>
            public static void CompareFileProperty(FileProperty actualResult, DataType.FileProperty expectedResult, Predicate<FileProperty> excluder = null)
            {
                // A null excluder excludes nothing.
                var myExcluder = excluder ?? (x => false);

                // A property counts as excluded if the caller's predicate says so, or if it is a
                // DateTime property while date checks are turned off for this machine's time zone.
                bool IsExcluded(FileProperty fp)
                {
                    if (myExcluder(fp))
                    {
                        return true;
                    }
                    return !_areDateTimeChecksValid && (fp.PropertyDataType == DataTypeEnum.DateTime);
                }

                const string failMessageFormat = "{0} is NOT the same\n Expected *{1}*\n Actual *{2}* ";
                

                Assert.IsTrue(string.IsNullOrWhiteSpace(expectedResult.PropId) || expectedResult.PropId.Equals(actualResult.PropId)
                    , string.Format(failMessageFormat, "PropId", expectedResult.PropId, actualResult.PropId));

                Assert.IsTrue(string.IsNullOrWhiteSpace(expectedResult.PropSetId) || expectedResult.PropSetId.Equals(actualResult.PropSetId)
                    , string.Format(failMessageFormat, "PropSetId", expectedResult.PropSetId, actualResult.PropSetId));
                // Exclusion affects only the Value check; every other field is still asserted for
                // excluded properties.
                if (!IsExcluded(actualResult))
                {
                    // CompareFilePropertyValue is reached only when an expected Value is present.
                    Assert.IsTrue(expectedResult.Value == null || CompareFilePropertyValue(actualResult, expectedResult)
                        , string.Format("Value is NOT the same\n Expected *{0}*\n Actual *{1}*\n on prop {2}", expectedResult.Value, actualResult.Value, expectedResult.DisplayName));
                }
                Assert.IsTrue(string.IsNullOrWhiteSpace(expectedResult.Name) || expectedResult.Name.Equals(actualResult.Name)
                    , string.Format(failMessageFormat, "Name", expectedResult.Name, actualResult.Name));

                Assert.IsTrue(string.IsNullOrWhiteSpace(expectedResult.DisplayName) || expectedResult.DisplayName.Equals(actualResult.DisplayName)
                    , string.Format(failMessageFormat, "DisplayName", expectedResult.DisplayName, actualResult.DisplayName));
                Assert.IsTrue(expectedResult.PropertyDataType.ToString().Equals(actualResult.PropertyDataType.ToString())
                    , string.Format(failMessageFormat, "PropertyDataType", expectedResult.PropertyDataType, actualResult.PropertyDataType));


                Assert.IsTrue(expectedResult.ReadWrite.ToString().Equals(actualResult.ReadWrite.ToString())
                    , string.Format(failMessageFormat, "ReadWrite", expectedResult.ReadWrite, actualResult.ReadWrite));
                Assert.IsTrue(expectedResult.CanRemove.Equals(actualResult.CanRemove)
                    , string.Format(failMessageFormat, "CanRemove", expectedResult.CanRemove, actualResult.CanRemove));
                Assert.IsTrue(expectedResult.CanCreateNew.Equals(actualResult.CanCreateNew)
                    , string.Format(failMessageFormat, "CanCreateNew", expectedResult.CanCreateNew, actualResult.CanCreateNew));

                Assert.IsTrue(expectedResult.Classification.ToString().Equals(actualResult.Classification.ToString())
                     , string.Format(failMessageFormat, "Classification", expectedResult.Classification, actualResult.Classification));
                Assert.IsTrue(string.IsNullOrWhiteSpace(expectedResult.GlobalKey) || expectedResult.GlobalKey.Equals(actualResult.GlobalKey)
                    , string.Format(failMessageFormat, "GlobalKey", expectedResult.GlobalKey, actualResult.GlobalKey));
                Assert.IsTrue(string.IsNullOrWhiteSpace(expectedResult.ProviderId) || expectedResult.ProviderId.Equals(actualResult.ProviderId)
                     , string.Format(failMessageFormat, "ProviderId", expectedResult.ProviderId, actualResult.ProviderId));
                Assert.IsTrue(expectedResult.Tag == null || expectedResult.Tag.Equals(actualResult.Tag)
                    , string.Format(failMessageFormat, "Tag", expectedResult.Tag, actualResult.Tag));

                
                Assert.IsTrue(expectedResult.IsDefined.Equals(actualResult.IsDefined)
                    , string.Format(failMessageFormat, "IsDefined", expectedResult.IsDefined, actualResult.IsDefined));
               

            }

            /// <summary>
            /// Compares the value of a file property with the expected value
            /// </summary>
            /// <param name="actualResult">Actual file property</param>
            /// <param name="expectedResult">Expected file property</param>
            private static bool CompareFilePropertyValue(FileProperty actualResult, DataType.FileProperty expectedResult)
            {
                // Returns false when the type names differ, or when the type is not one of the
                // cases below. Either way, a non-null expected value then fails the Value
                // assertion.
                if (actualResult.PropertyDataType.ToString().Equals(expectedResult.PropertyDataType.ToString()))
                {
                    switch (actualResult.PropertyDataType)
                    {
                        case DataTypeEnum.String: //compare as strings
                        case DataTypeEnum.DateTime:
                            // Uses the runtime Equals of the actual value, so the expected value
                            // must have the same runtime type; for example, a string and a
                            // DateTime never match even if they print alike.
                            return (actualResult.Value).Equals(expectedResult.Value);
                        case DataTypeEnum.Double:
                            // Double values are expected to be held as strings; the direct casts
                            // throw InvalidCastException for any other type.
                            string actualResultStr = (string)actualResult.Value;
                            string expectedResultStr = (string)expectedResult.Value;

                            // IgnoreSymbols skips punctuation such as '.' and ',', so "1.5" and
                            // "1,5" both compare as "15".
                            return string.Compare(actualResultStr, expectedResultStr, CultureInfo.CurrentCulture, CompareOptions.IgnoreSymbols)==0;

                        case DataTypeEnum.FileAttributes:
                            FileAttributes sourceVal, targetVal;

                            // If the actual value is a FileAttributes, both values are unboxed as
                            // FileAttributes, so the expected value must be one as well. Otherwise
                            // both go through Convert.ToSingle; for example, integers 32 and 32
                            // become 32f and compare equal.
                            if (actualResult.Value is FileAttributes)
                            {
                                sourceVal = (FileAttributes)actualResult.Value;
                                targetVal = (FileAttributes)expectedResult.Value;
                                return sourceVal.CompareTo(targetVal) == 0;
                            }
                            else
                            {
                                float source = Convert.ToSingle(actualResult.Value);
                                float target = Convert.ToSingle(expectedResult.Value);
                                return source == target;
                            }

                           
                        case DataTypeEnum.UnsignedInteger:
                            // UnsignedInteger values are stored as byte arrays and compared
                            // element by element, in order.
                            return Enumerable.SequenceEqual((byte[])actualResult.Value, (byte[])expectedResult.Value);
                    }
                }
                return false;
            }

            /// <summary>
            /// Compares the UpdatedFileProperty results 
            /// </summary>
            /// <param name="actualResult">Actual result</param>
            /// <param name="expectedResult">Expected result</param>
            public static void CompareUpdatedFilePropResults(UpdatedFileProperty[] actualResult, DataType.UpdatedFilePropResultObject expectedResult)
            {
                // When the actual result is non-empty, every expected entry is searched for. When
                // it is null or empty, the expected UpdatedFileProperties must be null, and an
                // empty expected array fails.
                if (actualResult != null && actualResult.Any())
                {
                    const string failMessageFormat = "{0} is NOT the same\n Expected *{1}*\n Actual *{2}* ";

                    // expectedResult.UpdatedFileProperties must be non-null here, because its
                    // Length is read.
                    Assert.AreEqual(expectedResult.UpdatedFileProperties.Length, actualResult.Length, "UpdatedFileProperties.Length");

                    foreach (DataType.UpdatedFileProperty expUpdFileProp in expectedResult.UpdatedFileProperties)
                    {
                        // Matches on PropSetId, PropId and the int value of the data type, and
                        // takes the first match. Matched entries are not removed, so one actual
                        // entry can satisfy more than one expected entry.
                        UpdatedFileProperty actUpdFileProp = actualResult.FirstOrDefault(x => x.FileProperty.PropSetId.Equals(expUpdFileProp.FileProp.PropSetId)
                                                                                && x.FileProperty.PropId.Equals(expUpdFileProp.FileProp.PropId)
                                                                                && (int)x.FileProperty.PropertyDataType == (int)expUpdFileProp.FileProp.PropertyDataType);

                        Assert.IsNotNull(actUpdFileProp, "Cannot find expected result property in the actual result");

                        // Description is compared with invariant culture, ignoring symbols,
                        // whitespace and punctuation.
                        Assert.AreEqual(0, string.Compare(expUpdFileProp.Description, actUpdFileProp.Description, CultureInfo.InvariantCulture, CompareOptions.IgnoreSymbols),
                            string.Format(failMessageFormat, "Description", expUpdFileProp.Description, actUpdFileProp.Description));

                        

                        // If the actual result has no exception text, the expected one must have
                        // none either. Otherwise both texts are compared ignoring symbols, with a
                        // blank expected value compared as an empty string.
                        if (string.IsNullOrWhiteSpace(actUpdFileProp.Exception))
                            Assert.IsTrue(string.IsNullOrWhiteSpace(expUpdFileProp.Exception),
                                string.Format("Expected Exception is not null, but current result is not returning any Exception"));
                        else
                        {
                            string expExceptionValue = string.IsNullOrWhiteSpace(expUpdFileProp.Exception) ? string.Empty : expUpdFileProp.Exception;
                            string actualExceptionValue = string.IsNullOrWhiteSpace(actUpdFileProp.Exception) ? string.Empty : actUpdFileProp.Exception;
                            Assert.AreEqual(0, string.Compare(expExceptionValue, actualExceptionValue,  CultureInfo.InvariantCulture, CompareOptions.IgnoreSymbols),
                                string.Format(failMessageFormat, "Exception", expUpdFileProp.Exception, actUpdFileProp.Exception));
                        }


                        // Status values are compared by name, so the baseline and contract enum
                        // types may differ as long as member names match.
                        Assert.IsTrue(expUpdFileProp.Status.ToString().Equals(actUpdFileProp.Status.ToString()), string.Format(failMessageFormat, "Status", expUpdFileProp.Status, actUpdFileProp.Status));
                        //if description contains read-only then the file property would not be updated
                        if (!actUpdFileProp.Description.Contains("read-only"))
                        {
                            // No excluder is passed, so only the time-zone DateTime rule can skip
                            // the value check here.
                            CompareFileProperty(actUpdFileProp.FileProperty, expUpdFileProp.FileProp);
                        }
                    }
                }
                else
                    Assert.IsNull(expectedResult.UpdatedFileProperties, string.Format("Expected UpdatedFileProperties is not null, but current result is returning 0 UpdatedFileProperty"));
            }
        }
    }
}
