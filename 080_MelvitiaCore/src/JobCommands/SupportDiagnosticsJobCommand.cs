using System.Threading.Tasks;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.Properties;

namespace Melvitia.Core.JobCommands
{
    /// <summary>
    /// Gives the support diagnostics of a failed job as text; the UI copies it to the clipboard.
    /// Shown only for a failure that has diagnostics.
    /// </summary>
    public sealed class SupportDiagnosticsJobCommand : JobCommand
    {
        public SupportDiagnosticsJobCommand(IJob parentJob)
            : base(JobCommandId.SupportDiagnostics, parentJob, executesSilently: true)
        {
            Title = Resources.SupportDiagnosticsJobCommandTitle;
        }

        public override string Title { get; }

        public override Task<object> ExecuteAsync(object uiResultParameter) =>
            Task.FromResult<object>((ParentJob.State as JobState.Error)?.Details?.SupportDiagnostics);

        public override bool IsVisible() => ParentJob.State is JobState.Error error &&
                                            !string.IsNullOrEmpty(error.Details?.SupportDiagnostics);
    }
}
