/*
 * Holds four property-set identifiers as braced GUID strings, exposed as static read-only fields
 * so other code can compare or pass them without repeating the literals.
 */
namespace JALVIREX.Addins.Common.Utils
{
    public class PropertySetIdDefinitions
    {
        public static readonly string MicrosoftSummaryId = "{F29F85E0-4FF9-1068-AB91-08002B27B3D9}";

        public static readonly string MicrosoftDocumentSummaryId = "{D5CDD502-2E9C-101B-9397-08002B2CF9AE}";

        public static readonly string StorageId = "{B725F130-47EF-101A-A5F1-02608C9EEBAC}";

        public static readonly string CustomPropertySetId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";
    }
}
