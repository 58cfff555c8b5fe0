namespace Melvitia.Common.Contracts.Currency;

public enum PropertyDataType
{
    String,
    Integer,
    Number,
    Boolean,
    DateTime,
    DateTimeOffset,
    Long,
    Decimal,
    ImageInfo,
    BinaryBlob,
}
