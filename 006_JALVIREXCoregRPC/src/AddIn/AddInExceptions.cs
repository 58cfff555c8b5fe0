/*
 * Classifies exceptions for the add-in host: any gRPC RpcException counts as a remoting failure,
 * and no exception counts as a pipeline failure.
 */
using System;
using JALVIREX.Common.Contracts.AddIns;
using Grpc.Core;

namespace JALVIREX.Core.gRPC.AddIn;

internal sealed class AddInExceptions : IAddInExceptions
{
    public bool IsAddInRemotingException(Exception exception) => exception is RpcException;

    public bool IsPipelineException(Exception exception) => false;
}
