namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// This class holds properties for search, a process is made where <see email="IDCategorizer"/>
    /// associates a property per each file or a group of files. For more information
    /// see:
    /// https://learn.microsoft.com/en-us/windows/win32/properties/propkey-readme-properties-terms
    /// https://learn.microsoft.com/en-us/windows/win32/properties/building-property-handlers-property-id
    /// </summary>
    public class ShellPropertyDefinition
    {
        /// <summary>
        /// GUID is a shared attribute between the COM definition of IDCategorizer and
        /// the <see email="PKEY"/> definition, 
        /// </summary>
        public int Id { get; }
    
        /// <summary>
        /// It provides the name of the attribute that will be displayed in Windows, either in the file properties or in search.
        /// </summary>
        public string DisplayNameResource { get; }
    
        /// <summary>
        /// The id is the property's number within the shell property key, and the display name
        /// resource is the text shown in Explorer's properties and search.
        /// </summary>
        public ShellPropertyDefinition(int id, string displayNameResource)
        {
            Id = id;
            DisplayNameResource = displayNameResource;
        }
    }
}
