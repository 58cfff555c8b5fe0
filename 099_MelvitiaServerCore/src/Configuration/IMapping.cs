namespace Melvitia.Server.Core.Configuration
{
    /// <summary>
    /// Interface to express an association between a concrete resource (which typically exists in the MYPC workspace somewhere),
    /// and some "synthetic" resource that only lives within a designated directory hierarchy in the MYPC workspace.
    ///
    /// On OS_FileSTrem, a synthetic provider resource would be an item found in the 'NonLocal' workspaceLocation.
    /// </summary>
    internal interface IMapping
    {
        /// <summary>Gets or sets the source for this mapping.</summary>
        string Source { get; set; }

        /// <summary>Gets or sets the relative path for this mapping.</summary>
        string RelativePath { get; set; }
    }
}
