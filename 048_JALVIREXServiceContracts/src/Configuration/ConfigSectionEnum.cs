namespace JALVIREX.Service.Contracts.Configuration
{
    /// <summary>
    /// The configuration sections a setting is shown under.
    /// </summary>
    public enum ConfigSectionEnum
    {
        General,
        FileReferences,
        FileProperties
    }
}
