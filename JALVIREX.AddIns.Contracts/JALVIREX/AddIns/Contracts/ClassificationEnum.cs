namespace JALVIREX.AddIns.Contracts
{
    public enum ClassificationEnum
    {
        None,
        Standard,
        Custom,
        /// <summary>Definitions the property service offers as placeholders for every file.</summary>
        AllowedFileProperties,
        /// <summary>Properties the service adds on its own, such as the thumbnail.</summary>
        MiscellaneousFileProperties
    }
}
