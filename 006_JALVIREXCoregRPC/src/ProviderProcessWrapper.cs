/*
 * Asks a provider process over gRPC to shut itself down, reporting false when the call fails or
 * exceeds its ten-second deadline.
 */
using System;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using Grpc.Core;

namespace JALVIREX.Core.gRPC;

internal sealed class ProviderProcessWrapper : IProviderProcess
{
    public ProviderProcessWrapper(ProviderProcess.ProviderProcessClient client) => _client = client;

    public bool ShutDown()
    {
        try
        {
            // An exceeded deadline raises RpcException, so a hung process cannot block shutdown
            // for more than ten seconds.
            _ = _client.ShutDown(new Empty(), deadline: DateTime.UtcNow.AddSeconds(10));
            return true;
        }
        catch (RpcException)
        {
            return false;
        }
    }

    private readonly ProviderProcess.ProviderProcessClient _client;
}
