namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// Names a property to filter on; system properties are the service's own.
    /// </summary>
    public class PropertyDescriptor
    {
        public PropertyDescriptor(string name, PropertyDataType dataType)
        {
            Name = name;
            DataType = dataType;
        }

        public string Name { get; }

        public PropertyDataType DataType { get; }

        public bool IsSystem { get; set; }
    }
}
