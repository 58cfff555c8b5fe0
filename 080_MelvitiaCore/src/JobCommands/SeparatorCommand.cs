using System.Threading.Tasks;

namespace Melvitia.Core.JobCommands
{
    /// <summary>A separator line between the commands of a job's menu; it does nothing.</summary>
    public sealed class SeparatorCommand : IJobCommand
    {
        public JobCommandId Id => JobCommandId.Separator;

        public bool ExecutesSilently => true;

        public string Title => string.Empty;

        public object DisplayUiParameter => null;

        public Task<object> ExecuteAsync(object uiResultParameter) => Task.FromResult<object>(null);

        public bool IsVisible() => true;
    }
}
