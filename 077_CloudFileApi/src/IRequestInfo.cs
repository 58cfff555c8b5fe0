using Vanara.PInvoke;

namespace CloudFileApi
{
    /// <summary>A tracked cloud file request that can be cancelled, completed or signalled.</summary>
    public interface IRequestInfo : IReadOnlyRequestInfo
    {
        void Cancel();

        void Complete(NTStatus status);

        bool Set();
    }
}
