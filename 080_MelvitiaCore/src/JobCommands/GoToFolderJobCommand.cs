using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.Properties;

namespace Melvitia.Core.JobCommands
{
    /// <summary>
    /// Base class for goto folder job commands.
    /// </summary>
    public class GoToFolderJobCommand : JobCommand
    {
        /// <summary>
        /// When true, an existing directory is opened itself; when false, it is selected in its
        /// parent folder.
        /// </summary>
        private readonly bool _openDirectory;
        /// <summary>
        /// Initializes a new instance of the <see cref="GoToFolderJobCommand"/> class.
        /// </summary>
        public GoToFolderJobCommand(IJob parentJob, bool openDirectory = false)
            : base(JobCommandId.GoToFolder, parentJob, executesSilently: false)
        {
            Title = Resources.GoToFolderJobCommandTitle;
            _openDirectory = openDirectory;
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public override string Title { get; }

        /// <summary>
        /// Determines whether this instance is visible.
        /// </summary>
        /// <returns>
        /// A value indicating whether the go to folder command should be visible.
        /// </returns>
        public override bool IsVisible() => ParentJob.Path != null;

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="uiResultParameter">The UI result parameter.</param>
        public override Task<object> ExecuteAsync(object uiResultParameter)
        {
            // Jobs without a path do nothing and return null instead of false.
            if (ParentJob.Path == null)
            {
                return Task.FromResult<object>(null);
            }
            // Arguments go straight to explorer.exe, so "/select, \"path\"" highlights the item in
            // the folder that contains it.
            var selectInFolder = new System.Action<string>(args => Process.Start("explorer.exe", args));
            var file = new FileInfo(ParentJob.Path);
            if (file.Exists)
            {
                selectInFolder($"/select, \"{file.FullName}\"");
                return Task.FromResult<object>(true);
            }

            var dir = new DirectoryInfo(ParentJob.Path);
            if (dir.Exists)
            {
                if (_openDirectory)
                {
                    selectInFolder(dir.FullName);
                }
                else
                {
                    selectInFolder($"/select, \"{dir.FullName}\"");
                }

                return Task.FromResult<object>(true);
            }

            // When the path no longer exists, the code walks up to the nearest parent folder that
            // still exists and opens it.
            dir = file.Directory;
            while (!dir.Exists && dir.Parent != null)
            {
                dir = dir.Parent;
            }

            if (dir.Exists)
            {
                selectInFolder(dir.FullName);
                return Task.FromResult<object>(true);
            }

            // False only when not even the root of the path exists.
            return Task.FromResult<object>(false);
        }
    }
}
