/*
 * Converts between google.rpc.Status messages and exceptions. ToException builds an RpcException
 * that carries the status in its trailers. ToStatus wraps any exception as an Internal status with
 * packed debug info.
 */
using Google.Protobuf.WellKnownTypes;
using Google.Rpc;
using Grpc.Core;
using System;
using Status = Google.Rpc.Status;

namespace JALVIREX.AddIns.Protobufs.Extensions
{
    internal static class RPCErrorExtensions
    {
        /// <summary>
        /// Convert a google.rpc.Status into an exception.
        /// </summary>
        public static Exception ToException(this Status status)
        {
            if (status == null)
                throw new ArgumentNullException(nameof(status));

            // Codes outside the gRPC StatusCode enum fall back to Unknown. For example, 5 stays
            // NotFound, but 99 becomes Unknown.
            var statusCode = System.Enum.IsDefined(typeof(StatusCode), status.Code) ? status.Code : (int)StatusCode.Unknown;
            var metadata = new Metadata();
            metadata.SetRpcStatus(status);
            var ex = new RpcException(new global::Grpc.Core.Status((StatusCode)statusCode, status.Message), metadata, status.Message);
            var debugInfo = status.GetDetail<DebugInfo>();
            // This is skipped when there is no DebugInfo detail or when it has no entries, because
            // the null-conditional comparison is then false.
            if (debugInfo?.StackEntries?.Count > 0)
            {
                ex.Trailers.Add("stack-trace-string", debugInfo.StackEntries.ToString());
            }
            return ex;
        }

        /// <summary>
        /// Convert an exception into an RPC status.
        /// </summary>
        public static Status ToStatus(this Exception exception)
        {
            var status = new Status()
            {
                Code = (int)StatusCode.Internal,
                Message = exception.Message,
                Details = { Any.Pack(exception.ToRpcDebugInfo()) }
            };
            return status;
        }
       
    }
}
