using System.Collections.Generic;

namespace Melvitia.RemoteFileSystem.Contracts;

/// <summary>
/// Container for <see cref="IProject"/> and <see cref="IHub"/>.
/// </summary>
public interface ICommonWorkspaceProjectsAndHubs
{
    /// <summary>
    /// Gets the collection of <see cref="IProject"/>.
    /// </summary>
    IReadOnlyCollection<IProject> Projects { get; }

    /// <summary>
    /// Gets the collection of <see cref="IHub"/>.
    /// </summary>
    IReadOnlyCollection<IHub> Hubs { get; }

    /// <summary>
    /// Gets the corresponding <see cref="IHub"/> for an <see cref="IProject"/>.
    /// </summary>
    /// <param name="project"><see cref="IProject"/>.</param>
    /// <returns>Corresponding <see cref="IHub"/>.</returns>
    IHub GetHubForProject(IProject project);

    /// <summary>
    /// Gets the <see cref="IProject"/> for an <see cref="ProjectId"/>.
    /// </summary>
    /// <param name="projectId"><see cref="ProjectId"/>.</param>
    /// <returns><see cref="IProject"/>.</returns>
    IProject GetProject(ProjectId projectId);

    /// <summary>
    /// Gets the <see cref="IHub"/> for an <see cref="ProjectId"/>.
    /// </summary>
    /// <param name="projectId"><see cref="ProjectId"/>.</param>
    /// <returns><see cref="IHub"/>.</returns>
    IHub GetHubForProjectId(ProjectId projectId);
}
