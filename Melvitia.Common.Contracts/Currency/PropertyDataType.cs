namespace Melvitia.Common.Contracts.Currency;

public enum PropertyDataType
{
    String,
    Boolean,
    DateTime,
    DateTimeOffset,
    Long,
    Decimal,
    ImageInfo,
    BinaryBlob,
    // A drive's number columns: the core's size and local-state icon (Number) and the Docs drive's version number
    // (Integer) are one state with the server's Decimal, the one number type the tray maps to a shell number column
    // (read by the shell extension as a whole number).
    Number = Decimal,
    Integer = Decimal,
}
