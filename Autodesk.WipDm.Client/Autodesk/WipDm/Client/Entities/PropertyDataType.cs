namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// The type of a property's value.
    /// </summary>
    public enum PropertyDataType
    {
        String,
        Boolean,
        PropertyBoolean,
        Integer,
        DateTime,
    }
}
