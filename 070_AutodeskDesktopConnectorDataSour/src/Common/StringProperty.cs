namespace Autodesk.DesktopConnector.DataSources.API.Common
{
    /// <summary>A named string value (settings, item state and properties, extra instructions).</summary>
    public class StringProperty
    {
        public StringProperty(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
