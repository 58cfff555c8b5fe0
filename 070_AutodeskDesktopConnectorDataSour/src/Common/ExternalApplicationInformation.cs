namespace Autodesk.DesktopConnector.DataSources.API.Common
{
    /// <summary>The outside application on whose behalf the host calls (-1 and nulls when none).</summary>
    public class ExternalApplicationInformation
    {
        public ExternalApplicationInformation(int id, string name, string alternativeName, string version, string bitness)
        {
            Id = id;
            Name = name;
            AlternativeName = alternativeName;
            Version = version;
            Bitness = bitness;
        }

        public int Id { get; }

        public string Name { get; }

        public string AlternativeName { get; }

        public string Version { get; }

        public string Bitness { get; }
    }
}
