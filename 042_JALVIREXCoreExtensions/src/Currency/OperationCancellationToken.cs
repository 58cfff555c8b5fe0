using System.Threading;

namespace JALVIREX.Core.Extensions.Currency
{
    /// <summary>
    /// A client's operation id; once registered it carries the token the running operation watches.
    /// </summary>
    public class OperationCancellationToken
    {
        public OperationCancellationToken(string id)
        {
            Id = id;
        }

        public string Id { get; }

        public CancellationToken Token { get; internal set; }
    }
}
