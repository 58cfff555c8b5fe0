/*
 * Holds message text for tests as static readonly strings: templates for assert-failure messages
 * and the exact wording of expected error messages. Several contain composite-format placeholders
 * such as {0} and {1} for callers to fill in, and the rest are fixed text to be matched as
 * written.
 */
namespace JALVIREX.Testing.Common
{
    public class StringMessageConstants
    {
        #region Assert Constants
        /// <summary>
        /// The single slot {0} goes inside single quotes, so a value of Name yields Property:
        /// 'Name'.
        /// </summary>
        public static readonly string AssertFailureDefMsg = @"Property: '{0}'";
        /// <summary>
        /// This has two slots. For example, {0}=Title and {1}=Date yield Property: 'Title';
        /// ValidationHint : 'Date'.
        /// </summary>
        public static readonly string AssertFailureDefMsgWithHint = @"Property: '{0}'; ValidationHint : '{1}'";
        public static readonly string AssertFailureExcepFoundMsg = @"Exception found. Property: '{0}'";
        /// <summary>
        /// This has no placeholder, so it is used as it stands.
        /// </summary>
        public static readonly string AssertFailureExptdExcepNotFoundMsg = @"Expected exception not found.";
        #endregion

        #region Test Message Constants
        public static readonly string InvalidInput = @"Invalid input. Expecting an valid instance of type '{0}'";
        public static readonly string PropertUpdateNotSupported = @"This property doesn't support update.";
        public static readonly string InputStringNotCorrectFormat = @"Input string was not in a correct format.";
        /// <summary>
        /// In a verbatim string a doubled quote stands for one quote character. With {0}=abc the
        /// text reads String "abc" was not recognized as a valid Number.
        /// </summary>
        public static readonly string SWXInputStringNotCorrectFormat = @"String ""{0}"" was not recognized as a valid Number.";
        public static readonly string InputValueIsNullOrEmpty = @"Failed to write null or empty value to the property.";
        /// <summary>
        /// The "index 0" here is part of the fixed text and is not a format slot, so this string
        /// must match exactly.
        /// </summary>
        public static readonly string StringDateTimeUnknownAndNotRecognized = @"The string was not recognized as a valid DateTime. There is an unknown word starting at index 0.";
        public static readonly string StringDateTimeNotRecognized = @"String was not recognized as a valid DateTime.";
        /// <summary>
        /// This uses the same doubled-quote form as the number message, so {0}=xyz gives String
        /// "xyz" was not recognized as a valid DateTime.
        /// </summary>
        public static readonly string SWXStringDateTimeNotRecognized = @"String ""{0}"" was not recognized as a valid DateTime.";
        public static readonly string TheStringBooleanNotRecognized = @"The string was not recognized as a valid Boolean.";
        public static readonly string StringBooleanNotRecognized = @"String was not recognized as a valid Boolean.";
        public static readonly string UnknownDatatype = @"Unknown datatype.";
        public static readonly string UnknownValidationHint = @"Unknown validation hint.";
        public static readonly string DataTypeNotSupported = @"PropertySetId is found but DataType is not supported";
        public static readonly string NoItemFoundInUpdatedFilePropResult = @"Expected an item in updated file properties result. But found zero.";
        public static readonly string PropertyHasRestrictedAccess = @"This Property has restricted access";
        public static readonly string CustomPropertyDatatypeNotSupported = @"Data type for the custom property is not supported.";
        public static readonly string UpdateFilePropNotSupported = @"Updating the file properties is not supported by the provider";
        public static readonly string PropertyWriteBackFailed = @"Failed to write back property to file.";
        public static readonly string IdentifiedItemInvalidFormat = @"One of the identified items was in an invalid format.";
        public static readonly string CannotWriteNullOrBlank = @"Cannot write null or blank value to the target property.";
        /// <summary>
        /// The file name fills {0} and appears wrapped in single quotes.
        /// </summary>
        public static readonly string SolidWorksInvalidDesignFile = @"'{0}' is not a valid Solidworks design file.";
        public static readonly string SolidWorksFailedToOpenDocument = @"'{0}' cannot be opened.";
        #endregion
    }
}
