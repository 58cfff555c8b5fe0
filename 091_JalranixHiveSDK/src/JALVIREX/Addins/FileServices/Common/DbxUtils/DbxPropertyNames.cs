namespace JALVIREX.Addins.FileServices.Common.DbxUtils
{
    /// <summary>
    /// DbxEngineImpl matches these names case-insensitively. SearchPaths and the two registry keys
    /// are compared as strings, and a change to them refreshes the host. The include flags and
    /// UseStoredPaths are compared as bools, and a change to them only replaces the stored manager.
    /// Changing a value here changes which provider property is read.
    /// </summary>
    public static class DbxPropertyNames
    {
        /// <summary>
        /// "SearchPath" used to locate DWG content files
        /// </summary>
        public static readonly string SearchPaths = "AutoCAD.SearchPaths";

        /// <summary>
        /// Windows Registry product key at the machine level.
        /// </summary>
        public static readonly string MachineRegistryProductKey = "AutoCAD.MachineRegistryProductKey";

        /// <summary>
        /// Windows Registry product key at the user level that overrides the machine level
        /// </summary>
        public static readonly string UserRegistryProductKey = "AutoCAD.UserRegistryProductKey";
        
        /// <summary>
        /// Indicates whether font file dependencies are included in the Dependency list.
        /// </summary>
        public static readonly string IncludeFontFiles = "AutoCAD.IncludeFontFiles";

        /// <summary>
        /// Indicates whether plot style files found in the DWG will be returned
        /// in the Dependency list.
        /// </summary>
        public static readonly string IncludePlotFiles = "AutoCAD.IncludePlotFiles";

        /// <summary>
        /// Indicates whether photometric files found in light block definitions will be
        /// returned in the DependencyList.
        /// </summary>
        public static readonly string IncludePhotoMetricFiles = "AutoCAD.IncludePhotoMetricFiles";

        /// <summary>
        /// Indicates whether materials textures referenced in the DWG will be returned
        /// in the Dependency list.
        /// </summary>
        public static readonly string IncludeMaterialTextureFiles = "AutoCAD.IncludeMaterialTextureFiles";

        /// <summary>
        /// Indicates whether to extract meta data from Xrefs to the primary file. Inventor specific.
        /// </summary>
        public static readonly string IncludeReferenceMetadata = "AutoCAD.IncludeReferenceMetadata";

        /// <summary>
        /// Indicates if the component is stored in some predefined Path and thereby DWG and Xrefs need not be within the workgroup path
        /// </summary>
        public static readonly string UseStoredPaths = "AutoCAD.UseStoredPaths";

        /// <summary>
        /// Whether to enable Xref Dumper, i.e. using AutoCAD.ObjectDBX or using AcdbObjcetDbDumperx.
        /// </summary>
        public static readonly string EnableXrefDumper = "AutoCAD.EnableXrefDumper";
    }
}
