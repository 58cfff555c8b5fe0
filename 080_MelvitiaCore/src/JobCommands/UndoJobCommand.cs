using System.Threading.Tasks;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.Properties;

namespace Melvitia.Core.JobCommands
{
    /// <summary>Undoes the local change a failed sync job stands for; the result is whether the undo succeeded.</summary>
    public sealed class UndoJobCommand : JobCommand
    {
        public UndoJobCommand(IJob parentJob)
            : base(JobCommandId.Undo, parentJob, executesSilently: true)
        {
            Title = Resources.UndoJobCommandTitle;
        }

        public override string Title { get; }

        public override async Task<object> ExecuteAsync(object uiResultParameter) =>
            await ParentJob.UndoConfiguration.UndoAsync().ConfigureAwait(false);

        public override bool IsVisible() => ParentJob.UndoConfiguration != null;
    }
}
