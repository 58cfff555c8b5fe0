using System;
using System.Collections.Concurrent;
using System.Threading;
using JALVIREX.Core.Extensions.Currency;

namespace JALVIREX.Core.Extensions.Services
{
    /// <summary>Keeps a cancellation source per running operation id, so a client can cancel it by id.</summary>
    public class CancelOperationManager
    {
        private static readonly Lazy<CancelOperationManager> s_instance = new Lazy<CancelOperationManager>(() => new CancelOperationManager());

        private readonly ConcurrentDictionary<string, CancellationTokenSource> m_Sources = new ConcurrentDictionary<string, CancellationTokenSource>();

        public static CancelOperationManager Instance => s_instance.Value;

        public bool TryRegisterToken(OperationCancellationToken token)
        {
            if (token == null || string.IsNullOrEmpty(token.Id))
            {
                return false;
            }

            var source = new CancellationTokenSource();
            if (!m_Sources.TryAdd(token.Id, source))
            {
                source.Dispose();
                return false;
            }

            token.Token = source.Token;
            return true;
        }

        public bool TryUnRegisterToken(OperationCancellationToken token, out CancellationTokenSource source)
        {
            source = null;
            return token != null && !string.IsNullOrEmpty(token.Id) && m_Sources.TryRemove(token.Id, out source);
        }

        public OperationCancellationResult CancelOperation(OperationCancellationToken token)
        {
            if (token == null || string.IsNullOrEmpty(token.Id) || !m_Sources.TryGetValue(token.Id, out var source))
            {
                return new OperationCancellationResult(StatusCode.InvalidToken, Resource.CancelOperationMsg_InvalidToken);
            }

            try
            {
                source.Cancel();
                return new OperationCancellationResult(StatusCode.Ok, Resource.CancelOperationMsg_Success);
            }
            catch (Exception ex)
            {
                return new OperationCancellationResult(StatusCode.Failed, Resource.CancelOperationMsg_ExDuringCancellation + ex.Message);
            }
        }
    }
}
