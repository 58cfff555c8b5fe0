namespace Melvitia.RemoteFileSystem.L2FS
{
    /// <summary>Keeps the projects that syncs learn of.</summary>
    internal interface IProjectInfoCacheWriter
    {
        IProjectInfo Set(string projectRootFolderUrn, IProjectInfo projectInfo);
    }
}
