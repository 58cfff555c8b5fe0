using System.Threading.Tasks;
using JALVIREX.Client.SDK.Common;
using JALVIREX.Service.Contracts;

namespace JALVIREX.Client.SDK
{
    /// <summary>The file operations a client reaches, whether the core runs in its process or behind the service.</summary>
    public interface IJalvirexApi
    {
        IJalvirexFileReferenceApi FileReferenceApi { get; }

        IJalvirexFilePropertyApi FilePropertyApi { get; }

        IJalvirexConfigurationApi ConfigurationApi { get; }

        IJalvirexFrameworkApi FrameworkApi { get; }

        Task InitializeAsync(CoreInitSettings coreInitSettings);

        OperationCancellationResult CancelOperation(OperationCancellationToken token);
    }
}
