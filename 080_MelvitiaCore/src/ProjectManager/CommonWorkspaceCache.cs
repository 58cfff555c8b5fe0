/*
 * Remembers every project the project manager reports as fetched, keyed by project id, so callers
 * can look up projects seen this session without another fetch. It is filled only from the
 * manager's single and batch success events, which are subscribed in the constructor. Projects
 * fetched before construction are therefore absent, and unknown ids return null.
 */
using Melvitia.RemoteFileSystem.Contracts;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Melvitia.Core.ProjectManager
{
    internal sealed class CommonWorkspaceCache : ICommonWorkspaceCache
    {
        private readonly IProjectManager _projectManager;
        private readonly ConcurrentDictionary<ProjectId, IProject> _idToProject = new ConcurrentDictionary<ProjectId, IProject>();

        public CommonWorkspaceCache(IProjectManager projectManager)
        {
            _projectManager = projectManager ?? throw new ArgumentNullException(nameof(projectManager));
            SubscribeEvents();
        }

        public IProject? GetProjectCachedThisSessionById(ProjectId id)
        {
            return _idToProject.TryGetValue(id, out var project) ? project : null;
        }

        public IEnumerable<IProject> AllProjectsCachedThisSession => _idToProject.Values;

        private void SubscribeEvents()
        {
            _projectManager.GetProjectSucceeded += OnGetProjectSucceeded;
            _projectManager.GetProjectsSucceeded += OnGetProjectsSucceeded;
        }

        private void OnGetProjectsSucceeded(IEnumerable<IProject> projects)
        {
            foreach (var project in projects)
            {
                AddOrUpdateProject(project);
            }
        }

        private void OnGetProjectSucceeded(IProject project)
        {
            AddOrUpdateProject(project);
        }

        private void AddOrUpdateProject(IProject project)
        {
            // The indexer overwrites, so the latest reported instance for an id replaces any
            // earlier one, including within one batch.
            _idToProject[project.Id] = project;
        }
    }
}
